using System;
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Common;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Interface;

/// <summary>
/// Clicker game.
/// </summary>
public class ClickerGame : MainGameScript
{
    /// <summary>
    /// Questions number.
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
    /// The item click sound.
    /// </summary>
    public AudioClip clickFX;

    /// <summary>
    /// The items Object Sequences.
    /// </summary>
    public ObjectSequence[] items;

    private int asked; //number of questions asked
    private bool canClick; //if click is allowed
    private int nr1; //first item index
    private int nr2; //second item index
    private Randomizer pairRandom; //randomizer for items
    private GameObject currentSelection; //last selected item
    private int answered; //number of correct answeres

    #region Sound Clips
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip clickFXClip;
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
        clickFXClip = sManager.addSound(clickFX, "SFX");
        sManager.Play(bgClip).loop = true;

        // Pair types come from items[0]'s children; every item has to share that child order.
        pairRandom = new Randomizer(items[0].children);

        // putQ runs before the click hooks exist, but clicks only arrive later from input, so the
        // order does not matter.
        putQ();

        //pairs have the same index in children objects index
        //iterate for each item Object Sequence
        foreach (var item in items)
        {
            //add mouse event
            foreach (var childObject in item.children) //iterate through children objects
            {
                // Every child is hooked, since any of them may be the visible one after
                // setCurrentChildIndex.
                childObject.AddComponent<MouseEventSystem>().MouseEvent += doItemClick;
            }
        }
    }

    void doItemClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick)
        {
            // Clicking the selected item again cancels the selection, with no check and no life
            // lost.
            if (currentSelection == target) //deselect the selected item
            {
                sManager.Play(clickFXClip);
                target.gameObject.transform.DOKill(); //stop current animation (scale up-down)
                target.transform.localScale = Vector3.one; //restore scale
                currentSelection = null; //deselect
            }
            else
            {
                sManager.Play(clickFXClip);
                // Infinite yoyo pulse to mark selection; stopped by DOKill on deselect or in
                // doCheck.
                target.transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear); 
                //enlarge the scale of the clicked item

                if (currentSelection == null) //if no item has already been selected, select the clicked one
                {
                    currentSelection = target;
                }
                else //if an item was already selected
                {
                    // Blocks input during the check delay so a third item cannot be selected.
                    canClick = false; //all items are not clickable when checking if item pair is clicked

                    StartCoroutine(doCheck(target, currentSelection, 0.75f)); //wait and then check

                    currentSelection = null; //deselect
                } //end if-else
            } //end if-else
        } //end if
    } //end 'doItemClick' method

    private IEnumerator doCheck(GameObject target1, GameObject target2, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        // Stops every pulse and restores scale, skipping items already shrunk to zero after being
        // matched.
        foreach (var item in items)
        {
            //check for all items if scale is not zero
            if (item.CurrentChild.transform.localScale != Vector3.zero)
            {
                item.CurrentChild.transform.DOKill();
                item.CurrentChild.transform.localScale = Vector3.one;
            }
        }
        
        // Items match by GameObject name, so children standing for the same picture must share a
        // name.
        if (target1.name == target2.name)
        {
            Debug.Log("good click");
            sManager.Play(goodFXClip);
            answered++;
            target1.transform.DOScale(0, 0.5f); //hide
            target2.transform.DOScale(0, 0.5f); //hide
            yield return new WaitForSeconds(0.5f); //wait hide animation to finish
            // Round is done when all pairs are found; e.g. 4 items need 2 matches.
            if (answered == items.Length / 2)
            {
                if (asked < toAsk)
                {
                    putQ();
                }
                else
                {
                    Debug.Log("End game good!");
                    die(1);
                }
            }
            else
            {
                canClick = true;
            }
        }
        else //if the pair does not match
        {
            Debug.Log("bad click");
            // Input comes back on before the life check; when lives run out, die(0) follows in the
            // same call.
            canClick = true;

            sManager.Play(badFXClip);

            if (lifeHUD.decreaseLifes() == 0)
            {
                Debug.Log("END GAME BAD");
                die(0);
            }
        }
    }

    /// <summary>
    /// Generate a question
    /// </summary>
    void putQ()
    {
        answered = 0; //reset answeres
        nr1 = pairRandom.getRandom();
        // The two draws come from one randomizer, so the pair types differ while unused types
        // remain.
        nr2 = pairRandom.getRandom(); 
        
        // Exactly four entries, so items must hold exactly four; more would index past the array.
        int[] allNumbers = { nr1, nr1, nr2, nr2 };
        ArrayUtils.randomize(ref allNumbers);

        //keep in mind that one item is placed on one position
        //so length of items equals length of children objects
        for (int i = 0; i < items.Length; i++)
        {
            //in each item put an item index
            items[i].setCurrentChildIndex(allNumbers[i]);
        }

        // Restores clicking after a finished round, since doCheck leaves it false then.
        canClick = true;
        asked++;
    }
}
