/*
 * Runs a fish-eating game. Fish spawn every two seconds at random positions and swim across, and a
 * trigger on the player-steered hungry fish decides each contact. A fish larger than the hungry
 * fish's current stage scares it away, and control is suspended until the run-away tween ends.
 * Smaller or equal fish are eaten and fill the progress bar, and every evolveNumber catches
 * advance the stage. Passing the last stage stops spawning and tweens and ends the game with
 * die(1).
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;

public class FishEatingFish : MainGameScript
{
    public AudioClip bg, goodFX, badFX;
    public ParticleSystemCleaner goodEffectPrefab, badEffectPrefab;
    public ObjectSequence hungryFish;
    public HungryFishController hungryFishController;
    public GameObject fishPrefab;
    public Transform[] fishSpawnPositions;
    public Transform progressBar;
    public int fishToEat = 18;
    public float timeCalcSpeed = 0.1f;
    public float scaredFishRunDistance = 2f;
    public bool canClick;
    private Randomizer rndFish, rndPosition;
    private int fishSprite, evolveNumber, fishToEvolve;
    private float barIncreaseAmount;
    private TimeCalculator timeCalc;
    private SoundManager sManager;
    private SoundClip goodFXClip, badFXClip, bgClip;

    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, SoundType.BACKGROUND);
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX);
        badFXClip = sManager.addSound(badFX);
        sManager.Play(bgClip).loop = true;

        hungryFish.gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += HungryFishEntered;
        // Spawned fish take one of eleven child indices, 0 to 10, so the fish prefab's sequence
        // needs that many children.
        rndFish = new Randomizer(0, 10);
        rndPosition = new Randomizer(fishSpawnPositions);
        timeCalc = new TimeCalculator(1, timeCalcSpeed);
        putQ();
    }

    private void HungryFishEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.gameObject.GetComponent<ObjectSequence>() == null)
        {
            return;
        }
        // Size is the integer between the first and second '_' in the current child's name, so
        // every child name needs that form or int.Parse throws. For example, a size of 3 meeting
        // stage 2 scares the fish, while a size of 2 is eaten.
        if (int.Parse(other.gameObject.GetComponent<ObjectSequence>().CurrentChild.name.Split('_')[1]) > hungryFish.CurrentChildIndex)
        {
            canClick = false;
            Debug.Log("SCARED BY BIG FISH");
            sManager.Play(badFXClip);
            hungryFishController.canMove = false;
            // Stop any running tween first, then run a random diagonal of scaredFishRunDistance on
            // each axis; control returns in ResumeHungryFishControll when the tween completes.
            hungryFish.transform.DOKill();
            float x = hungryFish.transform.position.x + (Random.value > 0.5f ? scaredFishRunDistance : -1 * scaredFishRunDistance);
            float y = hungryFish.transform.position.y + (Random.value > 0.5f ? scaredFishRunDistance : -1 * scaredFishRunDistance);
            Vector3 runAwayPosition = new Vector3(x, y, 0f);
            float t = timeCalc.calcTime(hungryFish.transform.position, runAwayPosition);
            hungryFish.transform.LookAt2D(runAwayPosition);
            hungryFish.transform.DOMove(runAwayPosition, t).SetEase(Ease.InOutQuad).OnComplete(ResumeHungryFishControll);
        }
        else
        {
            Debug.Log("GOOD CATCH");
            sManager.Play(goodFXClip);            
            // Killing the swim tween first stops its destroy-on-complete callback from firing for
            // this fish.
            other.transform.DOKill();
            Instantiate(goodEffectPrefab, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
            // Each catch adds 1/fishToEat to the bar's x scale: with 18, eighteen catches add 1 in
            // total.
            progressBar.localScale = new Vector3(progressBar.localScale.x + barIncreaseAmount, progressBar.localScale.y, progressBar.localScale.z);
            fishToEvolve++;
            // With fishToEat 18, evolveNumber is 6, so the stage advances every six catches.
            if (fishToEvolve >= evolveNumber)
            {
                fishToEvolve = 0;
                fishSprite++;
                if (fishSprite >= hungryFish.children.Length)
                {
                    Instantiate(goodEffectPrefab, hungryFish.transform.position, Quaternion.identity);
                    Debug.Log("FISH GOT FAT, END GAME GOOD");
                    hungryFishController.canMove = false;
                    // CancelInvoke stops the repeating SpawnFish and KillAll stops every tween, so
                    // nothing spawns or moves during the two-second wait.
                    CancelInvoke();
                    DOTween.KillAll();
                    Invoke("EndGame", 2f);
                }
                else
                {
                    hungryFish.setCurrentChildIndex(fishSprite);
                }
            }
        }
    }

    void ResumeHungryFishControll()
    {
        hungryFishController.canMove = true;
        canClick = true;
    }

    private void EndGame()
    {
        die(1);
    }

    private void putQ()
    {
        // Integer division: a fishToEat below 3 gives 0, and then every catch advances the stage.
        evolveNumber = fishToEat / 3;
        barIncreaseAmount = 1f / fishToEat;
        // Spawns at once, then every 2 seconds until CancelInvoke at the end.
        InvokeRepeating("SpawnFish", 0f, 2);
        canClick = true;
    }

    private void SpawnFish()
    {
        if (!rndPosition.randomRule.hasNumbersLeft())
        {
            rndPosition.randomRule.Reset();
        }
        int rndPosIndex = rndPosition.getRandom();

        GameObject fish = Instantiate(fishPrefab, fishSpawnPositions[rndPosIndex].position, Quaternion.identity);

        if (!rndFish.randomRule.hasNumbersLeft())
        {
            rndFish.randomRule.Reset();
        }
        fish.GetComponent<ObjectSequence>().setCurrentChildIndex(rndFish.getRandom());
        FishController fs = fish.GetComponent<FishController>();
        fs.moveSpeed = Random.Range(7f, 12f);
        // Positions in the upper half of the array swim left and are mirrored; the rest swim
        // right. With 6 positions, indices 3 to 5 go left.
        if (rndPosIndex >= fishSpawnPositions.Length / 2)
        {
            fs.ChangeRotation();
            fs.StartMoving(-1);
        }
        else
        {
            fs.StartMoving(1);
        }

    }
}
