using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Interface;

/// <summary>
/// Different clicker game.
/// </summary>
public class DifferentClicker : MainGameScript
{
    /// <summary>
    /// To ask number.
    /// </summary>
    public int toAsk = 3;
    /// <summary>
    /// The life HUD.
    /// </summary>
    public LifeHUD lifeHUD;
    /// <summary>
    /// The background music.
    /// </summary>
    public AudioClip bg;
    /// <summary>
    /// The good click sound.
    /// </summary>
    public AudioClip goodFX;
    /// <summary>
    /// The bad click sound.
    /// </summary>
    public AudioClip badFX;

    /// <summary>
    /// The good click particle effect prefab.
    /// </summary>
    public ParticleSystemCleaner goodEffectPrefab;
    /// <summary>
    /// The animals Object Sequences.
    /// </summary>
    public ObjectSequence[] animals;
    /// <summary>
    /// The net Object Sequence.
    /// </summary>
    public ObjectSequence netPrefab;
    /// <summary>
    /// The y spawn of the net.
    /// </summary>
    public float spawnY;

    private int asked; //number of qustions asked
    private List<ObjectSequence> badClicks; //list of bad clicks
    private Randomizer animalRandom; //randomizer for animals
    private Randomizer badPositionRandom; //randomizer for bad animals
    private bool canClick; //to prevent clicking when a life is ended
    private int badAnimalIndex; //the index of the animal to catch
    #region Sound Clips
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;
    #endregion // Sound Clips

    void Start()
    {
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        sManager.Play(bgClip).loop = true;

        //add mouse event
        foreach (var nextAnimal in animals)
        {
            // Clicks on any child of an animal are reported with the parent ObjectSequence as
            // target.
            nextAnimal.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doClick;
        }
        // Animal types are indexed by child, so all animals need the same children in the same
        // order.
        animalRandom = new Randomizer(animals[0].children);
        // Chooses which position holds the odd animal, without repeats until every position has
        // been used.
        badPositionRandom = new Randomizer(animals);

        //start game
        putQ();
    }

    void doClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick) //detect if click and if objects can be clicked
        {
            // Only the single odd-one-out position shows badAnimalIndex, so a match means the
            // right pick.
            if (target.CurrentChildIndex == badAnimalIndex) //check if the index is different (animalHead)
            {
                Debug.Log("good click");
                sManager.Play(goodFXClip);
                // Stays off until putQ sets up the next question, or for good once the game ends.
                canClick = false; //make cliks uninteractable
                Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity); //particle effect
                StartCoroutine(doNet(target)); //play net animation
            }
            else if (!badClicks.Contains(target)) //if not contains
            {
                badClicks.Add(target); //add the animal to list

                Debug.Log("bad click!");

                sManager.Play(badFXClip);

                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false;
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    IEnumerator doNet(ObjectSequence target)
    {
        //net will go over the clicked animal and capture it
        ObjectSequence net = Instantiate(netPrefab, new Vector3(target.transform.position.x, spawnY, 0),
        Quaternion.identity);
        // The net tweens for 0.5 s, while its frames switch at 0.4 s and 0.6 s, so the capture
        // shows just before it lands.
        net.transform.DOMove(target.CurrentChild.transform.position, 0.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.4f);

        net.setCurrentChildIndex(1); //change animation

        yield return new WaitForSeconds(0.2f); //wait to lift up

        net.setCurrentChildIndex(2); //change animation

        yield return new WaitForSeconds(0.5f); //wait to go up

        // asked counts questions already put, so with toAsk 3 the win comes after the third catch.
        if (asked < toAsk)
        {
            putQ();
            // On the final question the net is not destroyed, so it stays on screen when the game
            // ends.
            Destroy(net.gameObject);
        }
        else
        {
            canClick = false;
            Debug.Log("end game good!");
            die(1);
        }
    }

    void putQ()
    {
        // Fresh per question so the odd animal can be any type except the shared one.
        var smallRandom = new Randomizer(animals[0].children);

        var goodAnimal = animalRandom.getRandom(); //good index
        smallRandom.randomRule.addBlock(goodAnimal); //remove good index in small randomizer box
        badAnimalIndex = smallRandom.getRandom(); //get a wrong index

        // Refills once every position has held the odd animal.
        if (badPositionRandom.randomRule.hasNumbersLeft() == false)
        {
            badPositionRandom = new Randomizer(animals);
        }

        foreach (var nextAnimal in animals)
        {
            nextAnimal.setCurrentChildIndex(goodAnimal); //set every animal to the good one
        }

        //the spawn of the bad animal is random
        animals[badPositionRandom.getRandom()].setCurrentChildIndex(badAnimalIndex);
        badClicks = new List<ObjectSequence>(); //reset bad clicks list
        asked++; //increment current number of questions
        canClick = true; //allow clicks again
    }
}
