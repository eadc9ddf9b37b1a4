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
/// Flower butterfly game.
/// </summary>
public class FlowerButterfly : MainGameScript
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
    /// To question number.
    /// </summary>
    public int toAsk = 5;
    /// <summary>
    /// The good click particle effect prefab.
    /// </summary>
    public ParticleSystemCleaner goodEffectPrefab;
    /// <summary>
    /// The butterfly Object Sequence.
    /// </summary>
    public ObjectSequence butterfly;
    /// <summary>
    /// The flowers Object Sequences.
    /// </summary>
    public ObjectSequence[] flowers;
    /// <summary>
    /// Checks if it is allowed to click and bounce if object is not equal with the prompt.
    /// </summary>
    public bool canClick;
    private Randomizer rndColor; //randomizer for colors
    private int goodColor; //index of good color
    private List<GameObject> alreadyClicked; //objects already clicked
    private int asked; //number of current questions asked
    /// <summary>
    /// Used to work out tween durations from distances for the butterfly's flights.
    /// </summary>
    private TimeCalculator timeCalc = new TimeCalculator(1f, 0.25f); //movement of the butterfly
    /// <summary>
    /// Stops the correct flower from staying in the same place two questions in a row.
    /// </summary>
    private int lastFlowerIndex = -1; //last correct flower index
    /// <summary>
    /// Stops the same colour from being asked twice in a row.
    /// </summary>
    private int lastColor = -1; //last good color index
    private Vector3 butterflyInitialPos; //the position of hte butterfly when the level begins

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

        foreach (var nextFlower in flowers)
        {
            nextFlower.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += FlowerClicked;
        }
        rndColor = new Randomizer(butterfly.children); //send to Randomizer what can be random
        butterflyInitialPos = butterfly.transform.position;

        putQ();
    }

    void FlowerClicked(GameObject target, MouseEventType type)
    {
        // Wrong flowers already clicked are ignored, so each costs at most one life per question.
        if (type == MouseEventType.Click && canClick == true && alreadyClicked.Contains(target) == false)
        {
            if (target.GetComponent<ObjectSequence>().CurrentChildIndex == goodColor) //check index
            {
                canClick = false; //prevent clicks when butterfly goes

                Debug.Log("GOOD CLICK");
                sManager.Play(goodFXClip);
                var time = timeCalc.calcTime(butterfly.transform.position, target.transform.position); 
                // DoEffect runs only after the butterfly reaches the flower.
                butterfly.transform.DOMove(target.transform.position, time).SetEase(Ease.Linear).OnComplete(DoEffect); //go to clicked target and play effect
            }
            else
            {
                Debug.Log("BAD CLICK");

                sManager.Play(badFXClip);

                alreadyClicked.Add(target); //store click

                if (lifeHUD.decreaseLifes() == 0)
                {
                    canClick = false; //end of game -> cannot click more  
                    Debug.Log("END GAME BAD");
                    die(0);
                }
            }
        }
    }

    /// <summary>
    /// Plays the end effect.
    /// </summary>
    void DoEffect()
    {
        var particleSmoke = Instantiate(goodEffectPrefab, 
                butterfly.transform.position, Quaternion.identity);
        particleSmoke.ParticleSystemDone += GoodEffectDone; //listen when effect ends
        // Hidden until the smoke effect ends; GoodEffectDone shows it again for the next question.
        butterfly.gameObject.SetActive(false); //hide butterfly
    }

    /// <summary>
    /// Ends the good effect.
    /// </summary>
    void GoodEffectDone(ParticleSystemEvent target)
    {
        // asked goes up at the start of putQ, so this counts questions already put, including the
        // current one.
        if (asked >= toAsk) //if game was won
        {
            Debug.Log("END GAME GOOD");
            die(1);
        }
        else //new question
        {
            // The butterfly goes back to its start so the fly-in tween in putQ runs again.
            butterfly.transform.position = butterflyInitialPos; //set butterfly to it's starting position
            butterfly.gameObject.SetActive(true); //show butterfly
            putQ(); //new question
        }
    }
    
    /// <summary>
	/// Generates the question.
	/// </summary>
    void putQ()
    {
        asked++; //increment number of asked questions
        alreadyClicked = new List<GameObject>(); //reset list

        // Refills when empty and redraws until the colour differs from the last question's.
        do
        {
            if (rndColor.randomRule.hasNumbersLeft() == false)
            {
                rndColor.randomRule.Reset(); //reset Randomizer
            }
            goodColor = rndColor.getRandom(); //get color index
        } while (goodColor == lastColor);

        lastColor = goodColor; //save index

        butterfly.setCurrentChildIndex(goodColor); //correct butterfly color

        int setGood;
        do
        {
            // Random.Range with ints leaves out the top value, so only flowers 0 to 2 are ever
            // correct; needs at least three flowers.
            setGood = Random.Range(0, 3); //choose the correct flower to click
        } while (setGood == lastFlowerIndex);
        
        lastFlowerIndex = setGood; //save flower index
        // Refilled so the decoy colours can be drawn from the full set.
        rndColor.randomRule.Reset(); //reset Randomizer
        
        for (var i = 0; i < flowers.Length; i++)
        {
            if (i == setGood) //if is the correct index
            {
                //set good color
                flowers[i].setCurrentChildIndex(goodColor);
            }
            else //if not, generate a random color index
            {
                int colorIndex;
                // Decoys avoid the good colour but may repeat each other; needs at least two
                // colours.
                do
                {
                    if (rndColor.randomRule.hasNumbersLeft() == false)
                    {
                        rndColor.randomRule.Reset();
                    }
                    colorIndex = rndColor.getRandom();
                } while (colorIndex == goodColor);
                
                flowers[i].setCurrentChildIndex(colorIndex);
            }
        }

        Debug.Log("Flower to click: " + flowers[setGood].CurrentChild.name);

        var time = timeCalc.calcTime(butterfly.transform.position, new Vector3(butterfly.transform.position.x, 4.33f, 
            butterfly.transform.position.z));
        //start moving
        butterfly.transform.DOMoveY(4.33f, time).SetEase(Ease.Linear).OnComplete(() => canClick = true);
    }
}
