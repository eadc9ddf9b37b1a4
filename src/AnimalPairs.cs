/*
 * Runs a pair-matching game. Each round fills the animal slots with pairs that share a child
 * index, one drawn in colour and its partner as a black silhouette, and then shuffles them.
 * AnimalClicked handles selection, matches and mismatches. Clearing every slot starts the next
 * round through putQ after one second, until toAsk rounds end the game with die(1); losing the
 * last life ends it with die(0).
 */
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using System.Collections.Generic;
using UnityEngine;

public class AnimalPairs : MainGameScript
{
    //GameAssets
    public LifeHUD lifeHUD;
    public AudioClip bg, goodFX, badFX, clickFX;
    public ParticleSystemCleaner goodEffectPrefab;
    public ObjectSequence[] animals;
    private Randomizer rndAnimal;
    /// <summary>
    /// Slot picked by the first click, or null when nothing is picked; its current child is drawn
    /// at 0.7 alpha while it is picked.
    /// </summary>
    private ObjectSequence animaleClicked;
    public bool canClick;
    /// <summary>
    /// Checked only when a round is cleared: with 5, the game ends after the last match of the
    /// fifth round.
    /// </summary>
    public int toAsk = 5;
    //GameLogic
    private int visibleAnimals, asked;

    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip, clickFXClip, bgClip;

    // Use this for initialization
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, SoundType.BACKGROUND);
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX);
        badFXClip = sManager.addSound(badFX);
        clickFXClip = sManager.addSound(clickFX);
        sManager.Play(bgClip).loop = true;

        foreach (var animal in animals)
        {
            animal.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += AnimalClicked;
        }
        // Draws are child indices of the first slot, so each slot needs at least as many children,
        // and putQ needs at least animals.Length/2 distinct indices to finish its retry loop.
        rndAnimal = new Randomizer(animals[0].children);
        putQ();
    }

    void AnimalClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICKED && canClick)
        {
            if (animaleClicked == null)
            {
                sManager.Play(clickFXClip);
                animaleClicked = target.GetComponent<ObjectSequence>();
                SpriteRenderer sprRender = animaleClicked.CurrentChild.GetComponent<SpriteRenderer>();
                sprRender.color= new Color(sprRender.color.r, sprRender.color.g, sprRender.color.b, 0.7f);
            }
            else if (animaleClicked == target.GetComponent<ObjectSequence>())
            {
                sManager.Play(clickFXClip);
                SpriteRenderer sprRender = animaleClicked.CurrentChild.GetComponent<SpriteRenderer>();
                sprRender.color = new Color(sprRender.color.r, sprRender.color.g, sprRender.color.b, 1f);
                animaleClicked = null;

            }
            else if (animaleClicked.CurrentChildIndex == target.GetComponent<ObjectSequence>().CurrentChildIndex)
            {                
                // A match is decided by child index alone; putQ gives each index to one coloured
                // slot and one silhouette.
                Debug.Log("GOOD MATCH");
                sManager.Play(goodFXClip);
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);
                target.SetActive(false);

                Instantiate(goodEffectPrefab, animaleClicked.transform.position, Quaternion.identity);
                SpriteRenderer sprRender = animaleClicked.CurrentChild.GetComponent<SpriteRenderer>();
                // Alpha is restored before hiding so the child is not still dimmed when putQ
                // reuses the slot.
                sprRender.color = new Color(sprRender.color.r, sprRender.color.g, sprRender.color.b, 1f);
                animaleClicked.gameObject.SetActive(false);

                animaleClicked = null;
                visibleAnimals-=2;
                if (visibleAnimals <= 0)
                {
                    canClick = false;
                    if (asked>=toAsk)
                    {
                        Debug.Log("END GAME GOOD");
                        die(1);
                    }
                    else
                    {
                        // Invoke finds ChangeLevel by name, so renaming the method means updating
                        // this string too.
                        Invoke("ChangeLevel", 1f);
                    }
                    
                }
            }
            else
            {
                // A mismatch clears the selection and costs a life; reaching zero lives ends the
                // game with die(0).
                Debug.Log("BAD MATCH");
                sManager.Play(badFXClip);
                SpriteRenderer sprRender = animaleClicked.CurrentChild.GetComponent<SpriteRenderer>();
                sprRender.color = new Color(sprRender.color.r, sprRender.color.g, sprRender.color.b, 1f);
                animaleClicked = null;

                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    private void ChangeLevel()
    {
        Debug.Log("CHANGE LEVEL");
        putQ();
    }

    private void putQ()
    {
        asked++;
        visibleAnimals = animals.Length;
        List<int> indexes = new List<int>();
        // Example: 6 slots gives j = 0..2, three pairs filling slots 0 to 5.
        for (int j=0; j< animals.Length/2; j++)
        {
            int rnd;
            do
            {
                // Reset the randomizer when it runs out; the indexes check rejects duplicates
                // within this round.
                if (!rndAnimal.randomRule.hasNumbersLeft())
                {
                    rndAnimal.randomRule.Reset();
                }
                rnd = rndAnimal.getRandom();
            } while (indexes.Contains(rnd));

            indexes.Add(rnd);
            // Slots hidden by earlier matches are reactivated. Slot 2j gets the coloured animal,
            // with black turned back to white, and slot 2j+1 gets its black silhouette.
            if (!animals[j * 2].gameObject.activeSelf)
            {
                animals[j * 2].gameObject.SetActive(true);
            }
            animals[j * 2].setCurrentChildIndex(rnd);
            SpriteRenderer sprRender = animals[j * 2].CurrentChild.GetComponent<SpriteRenderer>();
            if (sprRender.color == Color.black)
            {
                sprRender.color = Color.white;
            }

            if (!animals[j * 2 + 1].gameObject.activeSelf)
            {
                animals[j * 2 + 1].gameObject.SetActive(true);
            }
            animals[j * 2 + 1].setCurrentChildIndex(rnd);
            SpriteRenderer sprRender2 = animals[j * 2 + 1].CurrentChild.GetComponent<SpriteRenderer>();
            if (sprRender2.color != Color.black)
            {
                sprRender2.color = Color.black;
            }
        }
        

        // Fisher-Yates shuffle: the GameObjects stay put while each slot's child index and that
        // child's colour are swapped, so pairs change places but keep one coloured and one black
        // member.
        System.Random rnd2 = new System.Random();
        for (int i = animals.Length - 1; i > 0; i--)
        {
            int j = rnd2.Next(i + 1);

            // Save slot i's index and colour before setCurrentChildIndex changes its current
            // child; the colours are then written to the newly current child.
            int index = animals[i].CurrentChildIndex;
            Color color = animals[i].CurrentChild.GetComponent<SpriteRenderer>().color;
            animals[i].setCurrentChildIndex(animals[j].CurrentChildIndex);
            animals[i].CurrentChild.GetComponent<SpriteRenderer>().color = animals[j].CurrentChild.GetComponent<SpriteRenderer>().color;
            animals[j].setCurrentChildIndex(index);
            animals[j].CurrentChild.GetComponent<SpriteRenderer>().color = color;
        }
        canClick = true;
    }
}
