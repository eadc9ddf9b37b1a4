/*
 * Runs a counting question game. putQ picks a flower type, which of two left flowers is the target
 * and a count, then plays the matching spoken clip. Clicking a left flower copies its sprite into
 * the first empty planting slot, clicking a planted flower removes it, and each change runs
 * CheckForWin. On a win, input stops, and the particle effect's done event either advances to the
 * next question or ends the game after toAsk questions. plantedFlowerIndex is shared by the click
 * handlers as the planted count minus one.
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Scene;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlantFlowers : MainGameScript
{
    public AudioClip bg, goodFX, clickFX;
    public AudioClip[] speechFX;
    public ParticleSystemCleaner goodEffectPrefab;

    public ObjectSequence[] leftFlowers;
    public ObjectSequence[] plantFlowers;
    public GameObject reListenButton;
    public int toAsk = 5;
    public bool canClick = false;

    Randomizer rndFlower, rndNumber;
    private int lastFlower = -1, lastNumber=-1;
    /// <summary>
    /// -1 means nothing is planted; the planted count is this value plus one.
    /// </summary>
    private int plantedFlowerIndex = -1;

    /// <summary>
    /// goodIndex picks which left flower is the answer, goodNumber how many to plant, and sizeIndex
    /// the block of speech clips.
    /// </summary>
    private int asked, goodFlower, goodIndex, goodNumber, sizeIndex;

    SoundManager sManager;
    SoundClip goodFXClip, clickFXClip, bgClip;
    SoundClip[] speechFXClip;
    AudibleSound reListenSound;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");
        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++) speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");

        sManager.Play(bgClip).loop = true;

        foreach (ObjectSequence os in leftFlowers)
        {
            os.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += FlowerClicked;
        }
        foreach (ObjectSequence os in plantFlowers)
        {
            os.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += PlantedFlowerClicked;
        }
        reListenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;
        // Each flower type uses two children, at goodFlower*2 and goodFlower*2+1, so the type
        // range ends at half the child count minus one.
        rndFlower = new Randomizer(0, leftFlowers[0].children.Length / 2 - 1);
        rndNumber = new Randomizer(1, 3);
        putQ();
    }

    void PlantedFlowerClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP)
        {
            // Removing needs at least one planted flower. The freed slot can be refilled by
            // GetEmptySpaceIndex, which takes the lowest inactive slot.
            if (canClick && plantedFlowerIndex>=0)
            {
                sManager.Play(clickFXClip);
                int index = System.Array.IndexOf(plantFlowers, target.GetComponent<ObjectSequence>());
                plantFlowers[index].gameObject.SetActive(false);
                plantedFlowerIndex--;
                CheckForWin();
            }
        }
    }
    void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP)
        {
            if (canClick)
            {
                // Replays the current question clip if it has stopped; a new clip is only started
                // when none exists.
                if (reListenSound!=null)
                {
                    if (!reListenSound.isPlaying)
                    {
                        reListenSound.Play();
                    }
                }
                else
                {
                    reListenSound = sManager.Play(speechFXClip[sizeIndex * 12 + goodFlower * 3 + (goodNumber - 1)]);
                }
            }
        }
    }

    void GoodEffectDone(ParticleSystemEvent target)
    {
        if (asked>= toAsk)
        {
            Debug.Log("END GAME GOOD");
            die(1);
        }
        else
        {
            ResetFlowers();
            putQ();
        }
    }

    void ResetFlowers()
    {
        for (int i = 0; i < plantFlowers.Length; i++)
        {
            if (plantFlowers[i].gameObject.activeSelf)
                plantFlowers[i].gameObject.SetActive(false);
        }
        plantedFlowerIndex = -1;
    }
    void FlowerClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP)
        {
            // plantedFlowerIndex can reach at most Length-1, so no more than plantFlowers.Length
            // flowers are planted and a free slot exists before GetEmptySpaceIndex runs.
            if (canClick && plantedFlowerIndex<=plantFlowers.Length-2)
            {
                sManager.Play(clickFXClip);
                plantedFlowerIndex++;
                int emptyIndex = GetEmptySpaceIndex();
                // The planted slot shows the same child index as the clicked left flower.
                plantFlowers[emptyIndex].setCurrentChildIndex(target.GetComponent<ObjectSequence>().CurrentChildIndex);
                plantFlowers[emptyIndex].gameObject.SetActive(true);
                CheckForWin();
            }
        }
    }

    void CheckForWin()
    {
        bool foundWin = true;
        // A win needs exactly goodNumber flowers planted, each showing the target's child index.
        // With goodNumber 2, two matching flowers win, while a third flower or any differing one
        // does not.
        if (plantedFlowerIndex+1 != goodNumber)
        {
            foundWin = false;
        }
        else
        {
            for (int i = 0; i < plantFlowers.Length; i++)
            {
                if (plantFlowers[i].gameObject.activeSelf)
                {
                    if (plantFlowers[i].CurrentChildIndex != leftFlowers[goodIndex].CurrentChildIndex)
                    {
                        foundWin = false;
                        break;
                    }
                }
            }
        }

        if (foundWin)
        {
            canClick = false;
            Debug.Log("GOOD CLICK");
            sManager.Play(goodFXClip);
            // The effect is spawned at the second slot's x and y 0, so plantFlowers needs at least
            // two entries.
            ParticleSystemCleaner effect =  Instantiate(goodEffectPrefab, new Vector3(plantFlowers[1].transform.position.x, 0, 0), Quaternion.identity);
            effect.ParticleSystemDone += GoodEffectDone;
        }
    }

    /// <summary>
    /// Returns the first inactive slot, or 0 if every slot is active.
    /// </summary>
    int GetEmptySpaceIndex()
    {
        int index = 0;
        for (int i = 0; i < plantFlowers.Length; i++)
        {
            if (!plantFlowers[i].gameObject.activeSelf)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    void putQ()
    {
        asked++;
        
        // Redraws until the type differs from the previous question's, resetting the rule whenever
        // it runs out, so no flower type is asked twice in a row.
        do
        {
            if (!rndFlower.randomRule.hasNumbersLeft())
                rndFlower.randomRule.Reset();
            goodFlower = rndFlower.getRandom();
        } while (goodFlower == lastFlower);
        lastFlower = goodFlower;
        
        // Here sizeIndex only decides which left flower gets the even child; it is recomputed
        // below for the speech clip.
        sizeIndex = Random.Range(0,2);

        leftFlowers[sizeIndex].setCurrentChildIndex(goodFlower * 2);
        leftFlowers[sizeIndex == 0 ? 1 : 0].setCurrentChildIndex(goodFlower * 2+1);

        goodIndex = Random.Range(0, 2);

        do
        {
            if (!rndNumber.randomRule.hasNumbersLeft())
                rndNumber.randomRule.Reset();
            goodNumber = rndNumber.getRandom();
        } while (goodNumber == lastNumber);
        lastNumber = goodNumber;
        Debug.Log("Asking for " + goodNumber + " " + leftFlowers[goodIndex].CurrentChild.name);

        // A target child name containing "mare" selects clip block 0; any other name selects block
        // 1.
        if (leftFlowers[goodIndex].CurrentChild.name.Contains("mare"))
            sizeIndex = 0;
        else
            sizeIndex = 1;
        // Clips are laid out in blocks of 12 per sizeIndex and 3 per flower type, offset by
        // goodNumber-1. For sizeIndex 1, goodFlower 2 and goodNumber 3, the index is 12+6+2=20.
        reListenSound = sManager.Play(speechFXClip[sizeIndex*12 + goodFlower*3 + (goodNumber-1)]);
        canClick = true;
    }
}
