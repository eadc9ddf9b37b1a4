/*
 * Runs a counting game. A voice clip names a number, the randomizer's draw plus one, and the
 * player clicks that many clouds. Each click hides a clickable cloud and shows the next storm
 * cloud, clicking a storm cloud takes one click back, and the re-listen button replays the number.
 * Reaching the number starts a storm with rain and animated thunderbolts. GrowFlowerSequence then
 * advances the chosen flower's growth sequence and asks again, until the sequence's last child is
 * reached and the game ends with die(1).
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System;
using System.Collections;
using UnityEngine;

public class GrowFlower : MainGameScript
{
    //GameAssets
    public AudioClip bg, goodFX, clickFX;
    public AudioClip[] speechFX;
    public ParticleSystemCleaner goodEffectPrefab, cloudEffectPrefab;
    public GameObject reListenButton;
    public GameObject[] cloudsToClick;
    public ObjectSequence[] clouds;
    public Transform[] cloudThunderBolts;
    public ObjectSequence flower, crito;
    public ObjectSequence[] flowerSequences;
    public GameObject[] rains;
    private Randomizer rndFlowerNumber;
    public bool canClick;
    /// <summary>
    /// Seconds from the good click to GrowFlowerSequence; the thunderbolts animate for a quarter of
    /// this time.
    /// </summary>
    public float stormTime = 2;
    //GameVariables
    private int goodCloudNumber;
    private int goodFlowerIndex;
    private int cloudCount;
 
    /// <summary>
    /// Starting cloud positions, restored in GrowFlowerSequence after the storm moves the clouds
    /// for one- or two-cloud answers.
    /// </summary>
    private Vector3[] cloudsInitialPos;


    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip clickFXClip;
    private SoundClip[] speechFXClip;
    private SoundClip bgClip;
    private AudibleSound reListenSound;


    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, SoundType.BACKGROUND);
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX);
        clickFXClip = sManager.addSound(clickFX);
        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++)
        {
            // Voice clip i is played for the number i + 1, so speechFX needs one clip for each
            // possible number.
            speechFXClip[i] = sManager.addSound(speechFX[i], SoundType.VOICE);
        }
        sManager.Play(bgClip).loop = true;

        #region cloudsToClick
        foreach (var cloud in cloudsToClick)
        {
            cloud.GetOrAddComponent<MouseEventSystem>().MouseEvent += CloudClicked;
        }
        #endregion
        #region clouds
        foreach (var cloud in clouds)
        {
            cloud.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += StormCloudClicked;
        }
        #endregion
        reListenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;
        rndFlowerNumber = new Randomizer(cloudsToClick);

        // The same index selects the flower sprite and its growth sequence, so flowerSequences
        // needs an entry for each flower child.
        goodFlowerIndex = UnityEngine.Random.Range(0, flower.children.Length);
        flower.setCurrentChildIndex(goodFlowerIndex);
        cloudsInitialPos = new Vector3[clouds.Length];
        for (int i = 0; i < cloudsInitialPos.Length; i++)
        {
            cloudsInitialPos[i] = clouds[i].transform.position;
        }
        putQ();
    }


    /// <summary>
    /// Clicking a storm cloud undoes one click: it hides the last shown storm cloud and reactivates
    /// the first hidden clickable cloud, and cloudCount drops to match.
    /// </summary>
    private void StormCloudClicked(GameObject target, MouseEventType type)
    {        
        if (type == MouseEventType.CLICKED && canClick)
        {
            sManager.Play(clickFXClip);
            clouds[cloudCount].gameObject.SetActive(false);
            cloudsToClick[GetFirstHiddenCloud()].gameObject.SetActive(true);
            cloudCount--;
        }
    }

    private int GetFirstHiddenCloud()
    {
        // Falls back to 0 when no clickable cloud is hidden.
        int index = 0;
        for (int i = 0; i < cloudsToClick.Length; i++)
        {
            if (!cloudsToClick[i].activeSelf)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    private void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICKED && canClick)
        {
            // Replay the current question's clip instead of starting a second copy while it is
            // still playing.
            if (reListenSound != null)
            {
                if (!reListenSound.isPlaying)
                {
                    reListenSound.Play();
                }
            }
            else
            {
                reListenSound = sManager.Play(speechFXClip[goodCloudNumber - 1]);
            }
        }
    }

    void WaitForSadFace()
    {
        canClick = true;
        ResetClouds();
    }

    IEnumerator AnimateThunderBolts(float waitTime)
    {
        for (int i = 0; i < goodCloudNumber; i++)
        {
            cloudThunderBolts[i].Rotate(new Vector3(0, 0, UnityEngine.Random.Range(-20, 75f)));
            // Each bolt tweens to its first child's position and ends 0.01 seconds before the
            // coroutine resets it after the wait.
            cloudThunderBolts[i].DOMove(cloudThunderBolts[i].GetChild(0).position, waitTime - 0.01f).SetEase(Ease.InOutQuad);
        }
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < goodCloudNumber; i++)
        {
            // Only the first goodCloudNumber bolts are reset, the ones the good click enabled.
            cloudThunderBolts[i].localPosition = Vector3.zero;
            cloudThunderBolts[i].rotation = Quaternion.identity;
            cloudThunderBolts[i].gameObject.SetActive(false);
        } 
    }

    private void GrowFlowerSequence()
    {
        for (int i = 0; i < goodCloudNumber; i++)
        {
            clouds[i].setCurrentChildIndex(0);
            rains[i].SetActive(false);
            clouds[i].transform.position = cloudsInitialPos[i]; 
        }

        // Advance one step unless the sequence is already at its last child; reaching the last
        // child ends the game instead of asking again.
        int childIndex = flowerSequences[goodFlowerIndex].CurrentChildIndex;
        if (childIndex < flowerSequences[goodFlowerIndex].children.Length-1)
        {
            childIndex++;
            flowerSequences[goodFlowerIndex].setCurrentChildIndex(childIndex);
            ResetClouds();
            if (childIndex >= flowerSequences[goodFlowerIndex].children.Length-1)
            {
                crito.setCurrentChildIndex(1);
                sManager.Play(goodFXClip);
                Instantiate(goodEffectPrefab, flower.transform.position, Quaternion.identity);
                Invoke("EndGame", 1.5f);
            }
            else
            {
                putQ();
            }
        }

    }

    private void EndGame()
    {
        Debug.Log("END GAME GOOD");
        die(1);
    }

    private void ResetClouds()
    {
        crito.setCurrentChildIndex(0);
        cloudCount = -1;
        foreach (var cloud in cloudsToClick)
        {
            if (!cloud.activeSelf)
                cloud.SetActive(true);
        }
        foreach (var cloud in clouds)
        {
            if (cloud.gameObject.activeSelf)
                cloud.gameObject.SetActive(false);
        }
    }

    private void CloudClicked(GameObject target, MouseEventType type)
    {        
        // The upper bound keeps cloudCount + 1 within cloudsToClick, so clouds needs at least as
        // many entries as cloudsToClick.
        if (type == MouseEventType.CLICKED && canClick && cloudCount < cloudsToClick.Length-1)
        {
            sManager.Play(clickFXClip);
            target.SetActive(false);
            cloudCount++;
            clouds[cloudCount].gameObject.SetActive(true);
            // For example, with goodCloudNumber 3 the clicks move cloudCount from -1 to 0, 1 and
            // 2, and the third click matches.
            if (cloudCount + 1 == goodCloudNumber)
            {
                canClick = false;
                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                crito.setCurrentChildIndex(1);

                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                for (int i = 0; i < goodCloudNumber; i++)
                {
                    // Layout changes for small answers: one cloud moves to cloud 1's spot and two
                    // clouds shift 1.2 units right; larger answers stay where they are.
                    if (goodCloudNumber == 1)
                    {
                        clouds[i].transform.position = clouds[1].transform.position;
                    }
                    else if (goodCloudNumber == 2)
                    {
                        clouds[i].transform.position = new Vector3(clouds[i].transform.position.x + 1.2f, clouds[i].transform.position.y, clouds[i].transform.position.z);
                    }
                    clouds[i].setCurrentChildIndex(1);
                    rains[i].SetActive(true);
                    cloudThunderBolts[i].gameObject.SetActive(true);
                }
                StartCoroutine(AnimateThunderBolts(stormTime/4));
                // Invoked by name; input stays off until putQ turns it back on for the next
                // question.
                Invoke("GrowFlowerSequence", stormTime);               
            }
        }
    }

    private void putQ()
    {
        // Clear the count for a new question; the clouds themselves were reset in
        // GrowFlowerSequence.
        cloudCount = -1;
        if (!rndFlowerNumber.randomRule.hasNumbersLeft())
        {
            rndFlowerNumber.randomRule.Reset();
        }
        goodCloudNumber = rndFlowerNumber.getRandom() + 1;
        Debug.Log("Number of clouds to click: " + goodCloudNumber);
        // Keep the handle so the re-listen button can replay this clip.
        reListenSound = sManager.Play(speechFXClip[goodCloudNumber - 1]);
        canClick = true;
    }
}
