using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Interface;

/// <summary>
/// Shadow game.
/// </summary>
public class ShadowGame : MainGameScript
{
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
    /// Question number.
    /// </summary>
    public int asked;
    /// <summary>
    /// To question number.
    /// </summary>
    public int toAsk = 5;
    /// <summary>
    /// The good click particle effect prefab.
    /// </summary>
    public ParticleSystemCleaner goodEffectPrefab;
    /// <summary>
    /// The shadows Object Sequences.
    /// </summary>
    public ObjectSequence[] shadows;
    /// <summary>
    /// The halfs Object Sequence.
    /// </summary>
    public ObjectSequence halfs;
    /// <summary>
    /// The full object Object Sequence.
    /// </summary>
    public ObjectSequence fullObject;

    private bool canClick; //determines if clicks are allowed
    private Randomizer objectRandom; //the randomizer
    private List<GameObject> alreadyClicked; //list of alreadyClicked objects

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

        objectRandom = new Randomizer(halfs.children); //send to Randomizer what can be random        

        //add mouse event for shadow items
        foreach (var shadow in shadows)
        {
            shadow.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += doShadowClick;
        }

        putQ();
    }

    void doShadowClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick && alreadyClicked.Contains(target.gameObject) == false)
        {
            // Shadows and halfs share a child order, so equal indices mean the shadow fits.
            if (target.CurrentChildIndex == halfs.CurrentChildIndex) //check index
            {
                // Stays off until putQ runs after the effect, so the next question cannot be
                // clicked early.
                canClick = false; //prevent other clicks

                Debug.Log("good click!");
                sManager.Play(goodFXClip);

                // The matched shadow is hidden; putQ turns it on again for the next question.
                target.gameObject.SetActive(false); //hide shadow
                halfs.gameObject.SetActive(false); //hide shadow group

                fullObject.gameObject.SetActive(true); //show full object
                // Index is taken from the shadow, which equals halfs' index here, so fullObject
                // needs the same child order.
                fullObject.setCurrentChildIndex(target.CurrentChildIndex); //set half index to full objec index

                //show particle effect
                var effect = Instantiate(goodEffectPrefab, fullObject.transform.position, Quaternion.identity);
                effect.ParticleSystemDone += goodEffectDone; //listen to event
            }
            else
            {
                Debug.Log("bad click!");

                sManager.Play(badFXClip);

                alreadyClicked.Add(target.gameObject); //store click

                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false; //end of game -> cannot click more          
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    void goodEffectDone(ParticleSystemEvent target)
    {
        // asked has already been counted for the current question, so toAsk 5 ends after the fifth
        // match.
        if (asked < toAsk) //should it go on or exit the game
        {
            putQ();
        }
        else
        {
            Debug.Log("end game good!");
            die(1);
        }
    }

    void putQ()
    {
        alreadyClicked = new List<GameObject>(); //reset list
        fullObject.gameObject.SetActive(false); //hide full object
        halfs.gameObject.SetActive(true); //put question
        // objectRandom draws without repeats, so over toAsk questions halfs needs at least toAsk
        // children.
        halfs.setCurrentChildIndex(objectRandom.getRandom()); //get index -> need to capture it
        Randomizer smallRandom = new Randomizer(halfs.children); //create second Randomizer instance
        // getLastBlock gives the index just drawn above, which the decoys must leave out.
        smallRandom.randomRule.addBlock(objectRandom.randomRule.getLastBlock()); //dont get the same index
        // Three distinct decoys plus the answer; needs at least four children and exactly four
        // shadows.
        int[] allIndex = { smallRandom.getRandom(), smallRandom.getRandom(), smallRandom.getRandom(), objectRandom.randomRule.getLastBlock() }; //set all indexes, 3 are wrong ones
        // Puts the correct shadow at a random place.
        ArrayUtils.randomize(ref allIndex); //randomize indexes
        for(int i = 0; i < shadows.Length; i++)
        {
            if (!shadows[i].gameObject.activeSelf)
            {
                shadows[i].gameObject.SetActive(true);
            }
            shadows[i].setCurrentChildIndex(allIndex[i]); //send indexes to shadows
        }
        canClick = true;
        asked++; //increment each time after question was put        
    }
}
