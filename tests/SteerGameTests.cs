/*
 * Plays the two steering games, FeedShark and FishEatingFish, through Player. The mouse is moved,
 * a step at a time, toward the nearest swimming fish that passes a filter. The tests check
 * winning, losing all lives, the progress bar filling and the hungry fish fleeing from a bigger
 * one.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;
using static Player;

public class FeedSharkTests
{
    /// <summary>
    /// The point the mouse is parked at when the test no longer chases fish.
    /// </summary>
    static readonly Vector3 BetweenTheLanes = new Vector3(0, 1.5f, 0);

    /// <summary>Where the nearest swimming fish is whose colour is (or is not) the dot's.</summary>
    static Vector3? Nearest(bool good)
    {
        string colour = Current("dot");
        // A fish counts as good when its shown child has the same name as the dot's. With good
        // false, only the mismatches are chased.
        return NearestFish(Host.Find("shark").transform.position, go => (Current(go) == colour) == good);
    }

    [Fact]
    public void EatingAFishOfTheCalledColourWinsAfterTheLastColour()
    {
        var p = new Player("FeedShark");
        // This first pass stops on the first "GOOD FISH" or after 30 seconds. The second pass
        // never reports done, so it ends only when a result appears or 60 seconds pass.
        p.Steer(() => Nearest(true), () => p.Logged("GOOD FISH"), 30);
        p.Steer(() => BetweenTheLanes, () => false, 60);
        Assert.Equal("won", p.Result);
        // One prompt per colour in total means the game was won right after the last colour was
        // called.
        Assert.Equal(3, p.SoundsHeard("say_red") + p.SoundsHeard("say_yellow") + p.SoundsHeard("say_blue"));
    }

    [Fact]
    public void RelistenWaitsForThePromptAndThreeWrongFishLose()
    {
        var p = new Player("FeedShark");
        p.Relisten();
        // Chasing only wrong-coloured fish for 40 seconds must use up all three lives.
        p.Steer(() => Nearest(false), () => false, 40);
        Assert.Equal(0, Lives);
        Assert.Equal("lost", p.Result);
    }
}

public class FishEatingFishTests
{
    static Vector3 HungryFish => Host.Find("hungryFish").transform.position;

    /// <summary>
    /// The size is the number after the first '_' in the fish's shown child, so a name like x_2
    /// gives 2.
    /// </summary>
    static int Size(GameObject fish) => int.Parse(Current(fish).Split('_')[1]);

    /// <summary>Where the nearest swimming fish is that is (or is not) no bigger than the hungry fish.</summary>
    static Vector3? Nearest(bool edible)
    {
        int stage = Sequence("hungryFish").CurrentChildIndex;
        // A fish is edible when its size is no more than the hungry fish's current sequence index.
        return NearestFish(HungryFish, go => (Size(go) <= stage) == edible);
    }

    [Fact]
    public void EatingSmallerFishGrowsItPastItsLastStageAndWins()
    {
        var p = new Player("FishEatingFish");
        // When no edible fish is swimming, the mouse rests at (0, 1.5).
        p.Steer(() => Nearest(true) ?? new Vector3(0, 1.5f, 0), () => false, 300);
        Assert.Equal("won", p.Result);
        Assert.Equal(1, Host.Find("progressBar").transform.localScale.x, 3);
    }

    [Fact]
    public void ABiggerFishScaresItAwayThenItFollowsTheMouseAgain()
    {
        var p = new Player("FishEatingFish");
        // The prefab comes from the running game, cast to FishEatingFish. It spawns at (0.5, 0,
        // 0), close to the hungry fish.
        GameObject big = Object.Instantiate(((FishEatingFish)p.host.game).fishPrefab, new Vector3(0.5f, 0, 0), Quaternion.identity);
        big.GetComponent<ObjectSequence>().setCurrentChildIndex(10);
        // A single engine step is enough for the scare to be logged.
        p.Wait(Engine.step);
        Assert.True(p.Logged("SCARED BY BIG FISH"));
        // The mouse target has the signs of the hungry fish's own coordinates, so it lies further
        // out in the same quadrant.
        var away = new Vector3(4 * System.Math.Sign(HungryFish.x), 1.5f * System.Math.Sign(HungryFish.y), 0);
        p.host.Mouse(away.x, away.y);
        p.Wait(0.28f);
        Assert.InRange(System.Math.Abs(HungryFish.x), 1.85f, 2.15f);
        // After 0.28 seconds both coordinates have moved to about 2 in size, so the fish is
        // fleeing rather than following the mouse.
        Assert.InRange(System.Math.Abs(HungryFish.y), 1.85f, 2.15f);
        p.Wait(1);
        // One second later the fish sits exactly at the mouse point again.
        Assert.Equal(away, HungryFish);
    }
}
