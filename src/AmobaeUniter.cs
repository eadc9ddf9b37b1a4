/*
 * Runs a pair-matching round game. putQ gives each creature pair (slots 2k and 2k+1) the same
 * random sprite and scatters the creatures, and CreatureClicked runs a select, deselect or compare
 * cycle using clickedCreature to hold the first pick. A matched pair is hidden by the
 * HideCreatures coroutine, which then calls CheckIfRoundEnd; that check either queues RestartGame
 * for the next round or ends the game after toAsk rounds. A wrong match costs a life, and running
 * out ends the game. A monster tween loops between fixed points during each round and is killed
 * whenever a round or the game ends.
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

public class AmobaeUniter : MainGameScript
{
    public LifeHUD lifeHUD;
    private Randomizer rndColor;
    public AudioClip bg, goodFX, badFX, bamfFX,clickFX;
    /// <summary>
    /// Duration in seconds of each monster leg passed to DOMove, so a larger value moves the
    /// monster more slowly.
    /// </summary>
    public float monsterMoveSpeed = 5;
    /// <summary>
    /// Number of rounds. putQ increments asked at the start of each round, so with 6 the game ends
    /// once the sixth round is cleared.
    /// </summary>
    public int toAsk = 6;
    public ParticleSystemCleaner goodEffectPrefab, poofEffectPrefab;
    public GameObject monster;
    public Transform[] monsterMovePositions;
    public ObjectSequence[] creatures;
    public ObjectSequence[] creatureFaces;
    public GameObject dotPrefab;
    public bool canClick = false;

    /// <summary>
    /// First creature picked and waiting for a second click; null when nothing is selected.
    /// </summary>
    ObjectSequence clickedCreature;
    int asked;

    SoundManager sManager;
    SoundClip goodFXClip, badFXClip, bamfFXClip, clickFXClip, bgClip;

    // Start is called before the first frame update
    void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        bgClip = sManager.addSound(bg, "BACKGROUND");
        bgClip.RelativeVolume = 0.126f;
        goodFXClip = sManager.addSound(goodFX, "SFX");
        badFXClip = sManager.addSound(badFX, "SFX");
        bamfFXClip = sManager.addSound(bamfFX, "SFX");
        clickFXClip = sManager.addSound(clickFX, "SFX");

        sManager.Play(bgClip).loop = true;

        // Every creature sends its mouse events to CreatureClicked. The values rndColor returns
        // are used as child indices on every creature, so all creatures need the same child layout
        // as creatures[0].
        foreach (ObjectSequence os in creatures) os.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += CreatureClicked;
        rndColor = new Randomizer(creatures[0].children);
        putQ();
    }

    void CreatureClicked(GameObject target, MouseEventType type)
    {
        // Only mouse-up counts, and canClick stays false between rounds and after the game ends.
        if (type == MouseEventType.MOUSE_UP)
        {
            if (canClick)
            {
                ObjectSequence targetCreature = target.GetComponent<ObjectSequence>();
                if (clickedCreature == null)
                {
                    // First pick: its sprite is dimmed to alpha 0.7 to mark the selection.
                    clickedCreature = targetCreature;
                    SpriteRenderer spriteRendererS = clickedCreature.CurrentChild.GetComponent<SpriteRenderer>();
                    spriteRendererS.color = new Color(spriteRendererS.color.r, spriteRendererS.color.g, spriteRendererS.color.b, 0.7f);
                    sManager.Play(clickFXClip);
                }
                else
                {
                    // Clicking the selected creature again cancels the selection and restores full
                    // alpha.
                    if (clickedCreature.gameObject == target)
                    {
                        SpriteRenderer spriteRendererS =clickedCreature.CurrentChild.GetComponent<SpriteRenderer>();
                        spriteRendererS.color = new Color(spriteRendererS.color.r, spriteRendererS.color.g, spriteRendererS.color.b, 1f);
                        clickedCreature = null;
                        sManager.Play(clickFXClip);
                    }
                    else
                    {
                        // A match is judged by the current child name, not by pair slot, so any
                        // two creatures showing the same sprite count as a match.
                        if (clickedCreature.CurrentChild.name == targetCreature.CurrentChild.name)
                        {
                            Debug.Log("MATCH FOUND");
                            sManager.Play(goodFXClip);
                            SpriteRenderer spriteRendererS = clickedCreature.CurrentChild.GetComponent<SpriteRenderer>();
                            spriteRendererS.color = new Color(spriteRendererS.color.r, spriteRendererS.color.g, spriteRendererS.color.b, .5f);
                            SpriteRenderer spriteRendererT =targetCreature.CurrentChild.GetComponent<SpriteRenderer>();
                            spriteRendererT.color = new Color(spriteRendererT.color.r, spriteRendererT.color.g, spriteRendererT.color.b, .5f);

                            Vector3 posA = clickedCreature.transform.position;
                            Vector3 posB = target.transform.position;
                            List<GameObject> dots = new List<GameObject>();
                            float multiplicator = 0;
                            // Dots are laid every 0.5 units from the first creature toward the
                            // second until one is within 0.5 of it. For a distance of 2, dots go
                            // at 0.5, 1.0 and 1.5, and the loop stops because 1.5 is exactly 0.5
                            // short of the target.
                            do
                            {
                                multiplicator += 0.5f;
                                GameObject dot = Instantiate(dotPrefab, LerpByDistance(posA, posB, multiplicator), Quaternion.identity);
                                dot.transform.LookAt2D(posB);
                                dots.Add(dot);
                            } while (Vector3.Distance(LerpByDistance(posA, posB, multiplicator), posB)>0.5f);

                            // Colliders are turned off so the matched pair can't be clicked during
                            // the 1.5 second wait; HideCreatures turns them back on.
                            target.GetComponent<CircleCollider2D>().enabled = false;
                            clickedCreature.gameObject.GetComponent<CircleCollider2D>().enabled = false;
                            var clickedIndex = System.Array.IndexOf(creatures, clickedCreature);
                            // The face sequence is looked up by the creature's position in
                            // creatures, so creatureFaces must line up with creatures one to one.
                            creatureFaces[clickedIndex].setCurrentChildIndex(1);
                            var targetIndex = System.Array.IndexOf(creatures, targetCreature);
                            creatureFaces[targetIndex].setCurrentChildIndex(1);

                            Instantiate(goodEffectPrefab, clickedCreature.transform.position, Quaternion.identity);
                            Instantiate(goodEffectPrefab, target.transform.position, Quaternion.identity);

                            StartCoroutine(HideCreatures(dots,spriteRendererS,spriteRendererT,clickedCreature.gameObject, clickedIndex, target, targetIndex, 1.5f));
                            // Cleared at once so the next click starts a new selection while this
                            // pair is still waiting to be hidden.
                            clickedCreature = null;
                        }
                        else
                        {
                            Debug.Log("BAD MATCH");
                            sManager.Play(badFXClip);
                            SpriteRenderer spriteRendererS = clickedCreature.CurrentChild.GetComponent<SpriteRenderer>();
                            spriteRendererS.color = new Color(spriteRendererS.color.r, spriteRendererS.color.g, spriteRendererS.color.b, 1f);
                            clickedCreature = null;
                            // A wrong pair costs a life. When none are left, clicks are blocked,
                            // the monster tween is stopped and die(0) ends the game.
                            if (lifeHUD.decreaseLifes() == 0)
                            {
                                canClick = false;
                                Debug.Log("END GAME BAD");
                                monster.transform.DOKill();
                                die(0);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the point x units from A along the direction to B, not a fraction of the way. x may
    /// go past B, and when A equals B the direction is zero, so A is returned.
    /// </summary>
    public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x)
    {
        return x * Vector3.Normalize(B - A) + A;
    }

    IEnumerator HideCreatures(List<GameObject> dots,  SpriteRenderer clickedCreatureRenderer, SpriteRenderer targetRenderer, GameObject clicked, int clickedIndex, GameObject target, int targetIndex, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        foreach (GameObject go in dots) Destroy(go);
        dots.Clear();
        // Faces, colliders and alpha are reset while the creatures are inactive, so RestartGame's
        // reactivation shows them in their normal state.
        clicked.SetActive(false);
        creatureFaces[clickedIndex].setCurrentChildIndex(0);
        clicked.GetComponent<CircleCollider2D>().enabled = true;
        target.SetActive(false);
        creatureFaces[targetIndex].setCurrentChildIndex(0);
        target.GetComponent<CircleCollider2D>().enabled = true;

        clickedCreatureRenderer.color = new Color(clickedCreatureRenderer.color.r, clickedCreatureRenderer.color.g, clickedCreatureRenderer.color.b, 1f);
        targetRenderer.color = new Color(targetRenderer.color.r, targetRenderer.color.g, targetRenderer.color.b, 1f);
        CheckIfRoundEnd();
    }

    /// <summary>
    /// A round ends when no active creature still has its partner slot active: an even index i
    /// pairs with i+1, an odd one with i-1. With six creatures, if 0, 1, 3 and 4 are hidden, 2 and
    /// 5 remain but neither has its partner, so the round ends.
    /// </summary>
    void CheckIfRoundEnd()
    {
        bool normalEnd = true;
        for (int i = 0; i < creatures.Length; i++)
        {
            if (creatures[i].gameObject.activeSelf)
            {
                int searchVal = i % 2 == 0 ? i + 1 : i - 1;
                if (creatures[searchVal].gameObject.activeSelf)
                {
                    normalEnd = false;
                    break;
                }
            }
        }
        if (normalEnd)
        {
            monster.transform.DOKill();
            // A creature still selected when the round ends is deselected so it isn't carried into
            // the next round.
            if (clickedCreature!=null)
            {
                SpriteRenderer spriteRendererS = clickedCreature.CurrentChild.GetComponent<SpriteRenderer>();
                spriteRendererS.color = new Color(spriteRendererS.color.r, spriteRendererS.color.g, spriteRendererS.color.b, 1f);
                clickedCreature = null;
            }
            if (asked >= toAsk)
            {
                Debug.Log("END GAME GOOD");
                canClick = false;
                die(1);
            }
            else
            {
                // Leftover creatures without a partner are hidden, each with its own poof effect
                // and sound.
                foreach (ObjectSequence os in creatures)
                {
                    if (os.gameObject.activeSelf)
                    {
                        os.gameObject.SetActive(false);
                        sManager.Play(bamfFXClip);
                        Instantiate(poofEffectPrefab, os.transform.position, Quaternion.identity);
                    }
                }
                // RestartGame is called by name after one second, so the string must match the
                // method name.
                Invoke("RestartGame", 1f);
            }
        }
    }

    void RestartGame()
    {
        foreach (ObjectSequence os in creatures) os.gameObject.SetActive(true);
        // The rule is reset before each round so the draw starts again from the full set.
        rndColor.randomRule.Reset();
        putQ();
    }

    void putQ()
    {
        asked++;
        // Both slots of each adjacent pair get the same random sprite index, which is what the i%2
        // pairing in CheckIfRoundEnd relies on.
        for (int i = 0; i < creatures.Length / 2; i++)
        {
            int val = rndColor.getRandom();
            creatures[i * 2].setCurrentChildIndex(val);
            creatures[i * 2].transform.position = GetNewPosition();

            creatures[i * 2 + 1].setCurrentChildIndex(val);
            creatures[i * 2 + 1].transform.position = GetNewPosition();
        }
        // The integer Random.Range excludes the upper bound, so the monster starts at point 0 or
        // 1.
        StartMonsterMove(Random.Range(0, 2));
        canClick = true;
    }
    void StartMonsterMove(int startPos)
    {
        // Start 0 heads to point 3, and start 1 heads to point 2. OnComplete restarts from the
        // other start point, so the monster alternates 0→3 and 1→2 until DOKill, which needs at
        // least four points.
        int secondIndex = startPos == 0 ? 3 : 2;
        monster.transform.position = monsterMovePositions[startPos].position;
        monster.transform.DOMove(monsterMovePositions[secondIndex].position, monsterMoveSpeed).SetEase(Ease.Linear).OnComplete(() => StartMonsterMove(startPos == 0 ? 1 : 0));
    }

    Vector3 GetNewPosition()
    {
        Vector3 result = Vector3.zero;
        bool taken = false;
        do
        {
            // Picks random points in x -7..7 and y -3.5..3.5 and rejects any within sqrt(3), about
            // 1.73 units, of any creature's current position. This includes creatures not yet
            // moved this round.
            result = new Vector3(Random.Range(-7f, 7f), Random.Range(-3.5f, 3.5f), 0);
            taken = false;
            foreach (ObjectSequence os in creatures)
            {
                if ((os.transform.position - result).sqrMagnitude < 3)
                {
                    taken = true;
                    break;
                }
            }
        } while (taken);
        return result;
    }
}
