/*
 * Runs a body-part quiz on a robot. putQ draws a part index, plays its spoken clip and enables
 * input, and RobotPartClicked checks the clicked object's name against the asked part. A correct
 * click locks input and runs MoveGoodBodyPart, which animates that part and then asks the next
 * question, or ends the game once the randomizer has no numbers left. A wrong click costs a life,
 * makes the head angry for a second and blocks that object for the rest of the question. askedPart
 * indexes both bodyParts and speechFXClip, so the two must stay in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Scene;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Random = UnityEngine.Random;

public class RobotClicker : MainGameScript
{
    public LifeHUD lifeHUD;
    private Randomizer rndBodyPart;
    public AudioClip bg, goodFX,badFX;
    /// <summary>
    /// Matched as substrings of clicked object names, in the same order as the speech clips and the
    /// values rndBodyPart returns.
    /// </summary>
    string[] bodyParts = { "cap", "trunchi", "picior", "hand"};

    public AudioClip[] speechFX;
    public ParticleSystemCleaner goodEffectPrefab;
    public ObjectSequence robotHead;
    public GameObject[] robotParts;
    public GameObject reListenButton;
    public bool canClick = false;

    int askedPart;
    /// <summary>
    /// Wrong parts already clicked in this question. putQ replaces the list, so each wrong part
    /// costs at most one life per question.
    /// </summary>
    List<GameObject> alreadyClicked;
    /// <summary>
    /// Handle of the running angry-head coroutine, or null when the head is back to normal.
    /// </summary>
    Coroutine angryRobotCoroutine;

    SoundManager sManager;
    SoundClip goodFXClip, badFXClip, bgClip;
    SoundClip[] speechFXClip;
    AudibleSound reListenSound;

    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        speechFXClip = new SoundClip[speechFX.Length];
        for (int i = 0; i < speechFX.Length; i++) speechFXClip[i] = sManager.addSound(speechFX[i], "VOICE");

        sManager.Play(bgClip).loop = true;

        foreach (GameObject obj in robotParts) obj.GetOrAddComponent<MouseEventSystem>().MouseEvent += RobotPartClicked;
        reListenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += ReListenButtonClicked;
        // Drawn values index bodyParts, which has four entries.
        rndBodyPart = new Randomizer(0, 3);
        putQ();
    }

    void ReListenButtonClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP)
        {
            if (canClick)
            {
                if (reListenSound!=null)
                {
                    if (!reListenSound.isPlaying)
                    {
                        reListenSound.Play();
                    }
                }
                else
                {
                    reListenSound = sManager.Play(speechFXClip[askedPart]);
                }
            }
        }
    }

    void RobotPartClicked(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_UP)
        {
            if (canClick && !alreadyClicked.Contains(target))
            {
                // A substring check, so any object whose name contains the part name counts,
                // letting several objects share one part.
                if (target.name.Contains(bodyParts[askedPart]))
                {
                    canClick = false;
                    Debug.Log("GOOD CLICK");
                    sManager.Play(goodFXClip);

                    int index = System.Array.IndexOf(robotParts, target);

                    StartCoroutine(MoveGoodBodyPart(bodyParts[askedPart], index));
                }
                else
                {
                    Debug.Log("BAD CLICK");
                    sManager.Play(badFXClip);
                    alreadyClicked.Add(target);
                    // Stopping the earlier angry-head coroutine restarts the one-second timer, so
                    // an older coroutine can't reset the face early.
                    if (angryRobotCoroutine!=null)
                    {
                        StopCoroutine(angryRobotCoroutine);
                    }
                    if (lifeHUD.decreaseLifes() == 0)
                    {
                        canClick = false;
                        Debug.Log("END GAME BAD");
                        die(0);
                    }
                    else
                    {
                        angryRobotCoroutine = StartCoroutine(BadRobotHead());
                    }
                }
            }
        }
    }

    IEnumerator MoveGoodBodyPart(string bodyPart, int index)
    {
        // Each case runs six tween steps. Every wait is the step's duration plus 0.01 seconds so a
        // tween finishes before the next starts, and the last step returns the part to rest.
        switch (bodyPart)
        {
            case "cap":
                // The sign flips before each step, so robotParts[0] rotates to 20, -20, 20, -20,
                // 20 and finally 0. The first step takes 0.15 s, the middle ones 0.30 s and the
                // last 0.15 s.
                Vector3 rotateCapVector = new Vector3(0, 0, -20);
                float capSpeed = 0.15f;
                for (int i = 0; i < 6; i++)
                {
                    if (i == 5)
                    {
                        rotateCapVector = Vector3.zero;
                        capSpeed = 0.15f;
                    }
                    rotateCapVector *= -1;
                    robotParts[0].transform.DORotate(rotateCapVector, capSpeed).SetEase(Ease.Linear);
                    yield return new WaitForSeconds(capSpeed + 0.01f);
                    if (i == 0) capSpeed = 0.30f;
                }
                break;
            case "trunchi":
                // robotParts[1] moves to y -1.81 in 0.08 s, then alternates -1.33 and -1.81 at
                // 0.25 s per step, and ends at -1.48.
                float yCoord = -1.81f;
                float trunchiSpeed = 0.08f;
                for (int i = 0; i < 6; i++)
                {
                    if (i == 5)
                    {
                        yCoord = -1.48f;
                        trunchiSpeed = 0.25f;
                    }
                    robotParts[1].transform.DOMoveY(yCoord, trunchiSpeed).SetEase(Ease.Linear);
                    yCoord = yCoord == -1.33f ? -1.81f : -1.33f;
                    yield return new WaitForSeconds(trunchiSpeed + 0.01f);
                    if (i == 0) trunchiSpeed = 0.25f;
                }
                break;
            case "picior":
                float zCoord = 45;
                // The part at index 2 rotates the other way. z alternates between 45 and 0, or -45
                // and 0, and ends at 0.
                if (index == 2) zCoord *= -1;
                Vector3 piciorVector = new Vector3(0, 0, zCoord);
                float piciorSpeed = 0.15f;
                for (int i = 0; i < 6; i++)
                {
                    if (i == 5)
                    {
                        piciorVector = Vector3.zero;
                        piciorSpeed = 0.30f;
                    }
                    robotParts[index].transform.DORotate(piciorVector, piciorSpeed).SetEase(Ease.Linear);
                    piciorVector.z = piciorVector.z == 0 ? zCoord : 0;
                    yield return new WaitForSeconds(piciorSpeed + 0.01f);
                    if (i == 0) piciorSpeed = 0.30f;
                }
                break;
            case "hand":
                float zHandCoord = 45;
                // The part at index 5 mirrors the hand rotation, following the same pattern as the
                // legs.
                if (index == 5) zHandCoord *= -1;
                Vector3 handVector = new Vector3(0, 0, zHandCoord);
                float handSpeed = 0.15f;
                for (int i = 0; i < 6; i++)
                {
                    if (i == 5)
                    {
                        handVector = Vector3.zero;
                        handSpeed = 0.30f;
                    }
                    robotParts[index].transform.DORotate(handVector, handSpeed).SetEase(Ease.Linear);
                    handVector.z = handVector.z == 0 ? zHandCoord : 0;
                    yield return new WaitForSeconds(handSpeed + 0.01f);
                    if (i == 0) handSpeed = 0.30f;
                }
                break;
        }

        // The game ends only after a correct answer, once the randomizer's rule reports no numbers
        // left.
        if (!rndBodyPart.randomRule.hasNumbersLeft())
        {
            Debug.Log("END GAME GOOD");
            die(1);
        }
        else
        {
            putQ();
        }
    }

    IEnumerator BadRobotHead()
    {
        // Shows child 1 as the angry face for one second, then returns to child 0 and clears the
        // handle.
        robotHead.setCurrentChildIndex(1);
        yield return new WaitForSeconds(1f);
        robotHead.setCurrentChildIndex(0);
        angryRobotCoroutine = null;
    }

    void putQ()
    {
        // Each question gets a fresh list. canClick is set last, so input reopens only after the
        // clip has started.
        alreadyClicked = new List<GameObject>();
        askedPart = rndBodyPart.getRandom();
        Debug.Log("Body part to click: " + bodyParts[askedPart]);
        reListenSound = sManager.Play(speechFXClip[askedPart]);
        canClick = true;
    }
}
