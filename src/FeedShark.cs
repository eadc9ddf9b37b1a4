using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;
using DG.Tweening;
using UnityEngine.UI;
using EduUtils.Events;
using EduUtils.Visual;
using EduUtils.Sound;
using EduUtils.GameUtil;
using EduUtils.Interface;

/// <summary>
/// Fish eating game.
/// </summary>
public class FeedShark : MainGameScript
{
    /// <summary>
    /// The speed of the shark.
    /// </summary>
    public float sharkSpeed = 5.0f;
    /// <summary>
    /// The spawn fish speed.
    /// </summary>
    public float spawnFishSpeed = 2.0f;
    /// <summary>
    /// The dot invoke change color speed.
    /// </summary>
    public float colorChangeSpeed = 13.0f;
    /// <summary>
    /// The life HUD.
    /// </summary>
    public LifeHUD lifeHUD;
    /// <summary>
    /// The background music
    /// </summary>
    public AudioClip bg;
    /// <summary>
    /// The good Click sound.
    /// </summary>
    public AudioClip goodFX;
    /// <summary>
    /// The bad click sound.
    /// </summary>
    public AudioClip badFX;
    /// <summary>
    /// The speech sound.
    /// </summary>
    public AudioClip[] speechFX;
    /// <summary>
    /// The bad particle effect prefab.
    /// </summary>
    public ParticleSystemCleaner badEffectPrefab;

    /// <summary>
    /// The shark object.
    /// </summary>
    public GameObject shark;
    /// <summary>
    /// The shark animator.
    /// </summary>
    public Animator sharkAnimator;
    /// <summary>
    /// The fish prefab.
    /// </summary>
    public GameObject fishPrefab;
    /// <summary>
    /// The fish spawn positions transforms.
    /// </summary>
    public Transform[] fishSpawnPositions;

    /// <summary>
    /// The cheerleader animator.
    /// </summary>
    public Animator cheerleaderAnimator;

    /// <summary>
    /// The dot Object Sequence.
    /// </summary>
    public ObjectSequence dot;
    /// <summary>
    /// The re listen button.
    /// </summary>
    public GameObject reListenButton;
    /// <summary>
    /// Use to controll the clicks on the re listen button and to stop clicking if a life is ended.
    /// </summary>
    public bool canClick;
    /// <summary>
    /// Draws the called-out colour; once its indices run out, the next colour change ends the game.
    /// </summary>
    private Randomizer rndDotColor; //randomizer for dot figures
    /// <summary>
    /// Separate from rndDotColor so drawing decoy fish colours never uses up the dot's remaining
    /// questions.
    /// </summary>
    private Randomizer rndFishColor; //randomizer for fishes' figures
    private Randomizer rndPosition; //randomizer for spawn positions
    /// <summary>
    /// Index into dot.children; a fish counts as good when its own child index equals this.
    /// </summary>
    private int goodColor;        //correct color index
    private int fishEaten; //number of correct eats

    #region Sound Clips
    private SoundManager sManager;
    private SoundClip goodFXClip;
    private SoundClip badFXClip;
    private SoundClip bgClip;
    private SoundClip[] speechFXClip;
    private AudibleSound reListenSound;
    #endregion // Sound Clips

    /// <summary>
    /// Sound setup, event hooks and randomizers must all exist before putQ, since putQ plays a
    /// prompt and starts spawning fish.
    /// </summary>
    void Start()
    {
        // Resets the shared sound manager before this game registers its own clips.
        SoundManager.reset();

        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");

        // speechFX is indexed by colour index, so it needs at least as many entries as dot has
        // children.
        speechFXClip = new SoundClip[speechFX.Length];
        for(int i = 0; i < speechFX.Length; i++)
        {
            speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");
        }
        sManager.Play(bgClip).loop = true;

        // Eating is driven by the shark's trigger collisions, not by clicks.
        shark.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += SharkTriggerEntered;
        reListenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;

        rndDotColor = new Randomizer(dot.children);
        // Built from dot.children so fish colour indices line up with the dot's and with speechFX.
        rndFishColor = new Randomizer(dot.children);
        rndPosition = new Randomizer(fishSpawnPositions);

        putQ();
    }

    void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.Click && canClick)
        {
            // Replays the existing prompt rather than starting a second copy while it is still
            // playing.
            if (reListenSound != null)
            {
                if (!reListenSound.isPlaying)
                {
                    reListenSound.Play();
                }
            }
            else
            {
                // Reached when no prompt handle exists yet; plays the clip for the current colour.
                reListenSound = sManager.Play(speechFXClip[goodColor]); //play prompt sound
            }
            
        }
    }

    void SharkTriggerEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        // Only fish carry an ObjectSequence; any other trigger is ignored.
        ObjectSequence fishObjSeq = other.gameObject.GetComponent<ObjectSequence>();

        if (fishObjSeq == null) {
            return;
        } //if we are not colliding with a fish object sequence, return

        if (fishObjSeq.CurrentChildIndex == goodColor)
        {
            //good fish
            Debug.Log("GOOD FISH");

            // Only fishEaten greater than zero is checked at the end, so a single good fish is
            // enough to win.
            fishEaten++;

            // Stops the swim tween so its OnComplete does not destroy the fish before EatFish
            // does.
            other.transform.DOKill();

            StartCoroutine(EatFish(other.gameObject));
        }
        else
        {
            //bad fish
            Debug.Log("BAD FISH");

            sManager.Play(badFXClip);

            // Hidden until the particle effect reports done, which also stops further collisions
            // meanwhile.
            shark.gameObject.SetActive(false); //hide shark during animation event
            
            var effect = Instantiate(badEffectPrefab, shark.transform.position, Quaternion.identity);
            effect.ParticleSystemDone += BadEffectDone; //listen to effect
            
            // Every wrong-coloured collision costs a life; with no lives left the game is lost.
            if (lifeHUD.decreaseLifes() == 0)
            {
                canClick = false; //end of game -> cannot click more  
                Debug.Log("END GAME BAD");
                die(0);
            }
        }
    }

    /// <summary>
    /// Eat fish.
    /// </summary>
    IEnumerator EatFish(GameObject other)
    {
        //play eat animation
        sharkAnimator.Play("musca_rechin");
        // Short delay so the bite animation shows before the fish disappears.
        yield return new WaitForSeconds(0.1f);

        sManager.Play(goodFXClip);
        Destroy(other); //hide fish

        sharkAnimator.Play("moving_rechin"); //return to idle animation
    }

    void BadEffectDone(ParticleSystemEvent target)
    {
        shark.gameObject.SetActive(true); //show shark
    }

    /// <summary>
    /// Starting invoking the Invoke methods.
    /// </summary>
    void putQ()
    {
        ChangeDotColor();

        // First flash comes after 13 seconds, then every colorChangeSpeed seconds; each flash ends
        // in a colour change.
        InvokeRepeating("StartFlashing", 13f, colorChangeSpeed); //dot color flash
        // With a 0 delay the first fish spawns at once, then one every spawnFishSpeed seconds.
        InvokeRepeating("SpawnFish", 0f, spawnFishSpeed); //start spawning fish

        canClick = true;
    }

    /// <summary>
    /// Changes the dot color.
    /// </summary>
    void ChangeDotColor()
    {
        goodColor = rndDotColor.getRandom(); //new correct color index

        dot.setCurrentChildIndex(goodColor); //set dot to new correct color index

        Debug.Log("Asking for: " + dot.CurrentChild.name);

        reListenSound = sManager.Play(speechFXClip[goodColor]); //play prompt sound
    }

    /// <summary>
    /// Changes the dot color when question ends.
    /// </summary>
    void ChangeColor()
    {
        // Each colour is asked once; after the last one, the round ends instead of drawing again.
        if (rndDotColor.randomRule.hasNumbersLeft() == false)
        {
            // Without arguments this cancels both repeating invokes, the flashing and the
            // spawning.
            CancelInvoke(); //stop spawning fish
            // Kills every DOTween tween, including those on fish still swimming.
            DOTween.KillAll(); //stop fish moving
            if (fishEaten > 0)
            {
                Debug.Log("END GAME GOOD");
                die(1);
            }
            else
            {
                Debug.Log("END GAME BAD");
                die(0);
            }
        }
        else
        {
            ChangeDotColor();
        }
    }

    /// <summary>
    /// Starts color flashing.
    /// </summary>
    void StartFlashing()
    {
        StartCoroutine(ColorFlash());
    }

    /// <summary>
    /// Color flashing.
    /// </summary>
    IEnumerator ColorFlash()
    {
        cheerleaderAnimator.Play("moving_peste");

        var dotRenderer = dot.CurrentChild.GetComponent<SpriteRenderer>();

        float alphaValue = 0.5f;

        // Ten steps of 0.2 s alternate the alpha 0.5, 1, 0.5, ..., so the dot blinks for about 2
        // seconds.
        for (int i = 0; i < 10; i++)
        {
            dotRenderer.color = new Color(dotRenderer.color.r, dotRenderer.color.g, dotRenderer.color.b,
                alphaValue);
            // The exact float comparison holds because alphaValue is only ever set to 0.5 or 1.
            alphaValue = alphaValue == 0.5f ? 1 : 0.5f;
            yield return new WaitForSeconds(0.2f);
        }

        cheerleaderAnimator.Play("idle_peste");
        // Restores full opacity, since the last step of the loop leaves alpha at 1 only by parity.
        dotRenderer.color = new Color(dotRenderer.color.r, dotRenderer.color.g, dotRenderer.color.b, 1);
        ChangeColor();
    }

    /// <summary>
    /// Spawns fish.
    /// </summary>
    void SpawnFish()
    {
        // Spawn positions are drawn without repeats and refilled once used up, so every spawn
        // point is used before any repeats.
        if (rndPosition.randomRule.hasNumbersLeft() == false)
        {
            rndPosition.randomRule.Reset();
        }

        var fishPosIndex = rndPosition.getRandom();
        var fishObj = Instantiate(fishPrefab, fishSpawnPositions[fishPosIndex].position, Quaternion.identity);
        int colorIndex;

        // About half of all fish have the correct colour.
        if (Random.value <= 0.5f) //50% chance (0.0 and 0.5)
        {
            colorIndex = goodColor; //correct color index
        }
        else
        {
            // Draws again until the colour differs from the correct one; needs at least two
            // colours, or it never ends.
            do
            {
                if (rndFishColor.randomRule.hasNumbersLeft() == false)
                {
                    rndFishColor.randomRule.Reset();
                }

                colorIndex = rndFishColor.getRandom();
            } while (colorIndex == goodColor);
        }

        fishObj.GetComponent<ObjectSequence>().setCurrentChildIndex(colorIndex); 

        var fishController = fishObj.GetComponent<LittleFishController>();
        // This value is the tween's duration in seconds, so larger values make the fish slower.
        fishController.moveSpeed = Random.Range(7.0f, 12.0f);

        // Spawn points in the second half of the array swim leftward and are mirrored; e.g. with 6
        // points, indices 3 to 5.
        if (fishPosIndex >= (fishSpawnPositions.Length / 2))
        {
            fishController.ChangeRotation();
            fishController.StartMoving(-1);
        }
        else
        {
            fishController.StartMoving(1);
        }
    }
}
