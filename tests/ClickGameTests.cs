using System.Linq;
using UnityEngine;
using Xunit;
using static Player;

public class AnimalPairsTests
{
    static readonly string[] Slots = Paths("animal", 6);

    static AnimalPairsTests()
    {
        // The same scene with two more slots, copies of the first, on the right.
        Scenes.Games["AnimalPairs with 8 slots"] = () =>
        {
            var game = (AnimalPairs)Scenes.Games["AnimalPairs"]();
            game.animals = game.animals.Concat(new[] { 6, 7 }.Select(i =>
            {
                var slot = Object.Instantiate(game.animals[0], new Vector3(-5 + 2 * i, 0, 0), Quaternion.identity);
                slot.name = "animal" + i;
                return slot;
            })).ToArray();
            return game;
        };
    }

    [Theory]
    [InlineData("AnimalPairs", 6)]
    [InlineData("AnimalPairs with 8 slots", 8)]
    public void MatchingEveryAnimalToItsSilhouetteForFiveRoundsWins(string scene, int slotCount)
    {
        var p = new Player(scene);
        string[] slots = Paths("animal", slotCount);
        for (int round = 1; round <= 5; round++)
        {
            string[] animals = slots.Where(s => ColourOf(s) != Color.black).ToArray();
            Assert.Equal(slotCount / 2, animals.Length);
            foreach (string animal in animals)
            {
                p.Click(animal);
                p.Click(slots.Single(s => Shows(s) && ColourOf(s) == Color.black && Current(s) == Current(animal)));
            }
            Assert.DoesNotContain(slots, Shows);
            p.Wait(1.1f);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void DeselectingIsFreeAndThreeWrongPairsLose()
    {
        var p = new Player("AnimalPairs");
        p.Click("animal0");
        p.Click("animal0");
        Assert.Equal(3, Lives);
        for (int miss = 0; miss < 3; miss++)
        {
            p.Click("animal0");
            p.Click(Slots.First(s => Current(s) != Current("animal0")));
        }
        Assert.Equal("lost", p.Result);
    }
}

public class AmobaeUniterTests
{
    static readonly string[] Creatures = Paths("creature", 6);

    [Fact]
    public void JoiningEveryPairForSixRoundsWins()
    {
        var p = new Player("AmobaeUniter");
        for (int round = 1; round <= 6; round++)
        {
            foreach (var pair in Creatures.GroupBy(Current).ToList())
            {
                Assert.Equal(2, pair.Count());
                p.Click(pair.First());
                p.Click(pair.Last());
                Assert.Equal("happy", Current(pair.First() + "/face"));
            }
            Assert.True(Shows("dot(Clone)"));
            p.Wait(1.6f);
            Assert.DoesNotContain(Creatures, Shows);
            p.Wait(1);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void DeselectingIsFreeAndThreeWrongPairsLose()
    {
        var p = new Player("AmobaeUniter");
        p.Click("creature0");
        p.Click("creature0");
        Assert.Equal(3, Lives);
        for (int miss = 0; miss < 3; miss++)
        {
            p.Click("creature0");
            p.Click(Creatures.First(c => Current(c) != Current("creature0")));
        }
        Assert.Equal("lost", p.Result);
    }
}

public class ClickerGameTests
{
    static readonly string[] Items = Paths("item", 4);

    static string Picture(string item) => item + "/" + Current(item);

    [Fact]
    public void FindingBothPairsForThreeRoundsWins()
    {
        var p = new Player("ClickerGame");
        for (int round = 1; round <= 3; round++)
        {
            foreach (var pair in Items.GroupBy(Current).ToList())
            {
                Assert.Equal(2, pair.Count());
                p.Click(Picture(pair.First()));
                p.Click(Picture(pair.Last()));
                p.Wait(1.3f);
            }
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void DeselectingIsFreeAndThreeWrongPairsLose()
    {
        var p = new Player("ClickerGame");
        string first = Picture("item0"), other = Picture(Items.First(i => Current(i) != Current("item0")));
        p.Click(first);
        p.Wait(0.3f);
        p.Click(first);
        Assert.Equal(Vector3.one, Host.Find(first).transform.localScale);
        for (int miss = 0; miss < 3; miss++)
        {
            p.Click(first);
            p.Click(other);
            p.Wait(0.8f);
        }
        Assert.Equal("lost", p.Result);
    }
}

public class DifferentClickerTests
{
    static readonly string[] Animals = Paths("animal", 4);

    static string Head(string animal) => animal + "/" + Current(animal);

    static string Odd() => Animals.Single(a => Animals.Count(b => Current(b) == Current(a)) == 1);

    [Fact]
    public void NettingTheOddAnimalThreeTimesWins()
    {
        var p = new Player("DifferentClicker");
        for (int question = 1; question <= 3; question++)
        {
            p.Click(Head(Odd()));
            p.Wait(0.5f);
            Assert.Equal("closing", Current("net(Clone)"));
            p.Wait(0.7f);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void EachWrongAnimalCostsOneLifeAndThreeLose()
    {
        // Lives goes from 3 to 2 after two clicks on the same wrong animal, so clicking a wrong
        // one again costs nothing.
        var p = new Player("DifferentClicker");
        string[] same = Animals.Where(a => a != Odd()).ToArray();
        // Clicking the same wrong animal twice costs a single life.
        p.Click(Head(same[0]));
        p.Click(Head(same[0]));
        Assert.Equal(2, Lives);
        p.Click(Head(same[1]));
        p.Click(Head(same[2]));
        Assert.Equal("lost", p.Result);
    }
}

public class ShadowGameTests
{
    static readonly string[] Shadows = Paths("shadow", 4);

    [Fact]
    public void ClickingTheFittingShadowFiveTimesWins()
    {
        var p = new Player("ShadowGame");
        for (int question = 1; question <= 5; question++)
        {
            string half = Current("halfs");
            p.Click(Shadows.Single(s => Current(s) == half) + "/" + half);
            Assert.True(Shows("fullObject/" + half));
            Assert.False(Shows("halfs"));
            p.Wait(1.1f);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void EachWrongShadowCostsOneLifeAndThreeLose()
    {
        var p = new Player("ShadowGame");
        // Every shadow whose Current differs from that of halfs, as the path of its child named by
        // that value.
        string[] wrong = Shadows.Where(s => Current(s) != Current("halfs")).Select(s => s + "/" + Current(s)).ToArray();
        p.Click(wrong[0]);
        p.Click(wrong[0]);
        Assert.Equal(2, Lives);
        p.Click(wrong[1]);
        p.Click(wrong[2]);
        Assert.Equal("lost", p.Result);
    }
}

public class FlowerButterflyTests
{
    static readonly string[] Flowers = Paths("flower", 3);

    /// <summary>
    /// The flower whose Current equals the butterfly's; Single fails if no flower or several match.
    /// </summary>
    static string Fitting() => Flowers.Single(f => Current(f) == Current("butterfly"));

    [Fact]
    public void SendingTheButterflyToItsFlowerFiveTimesWins()
    {
        var p = new Player("FlowerButterfly");
        for (int question = 1; question <= 5; question++)
        {
            // After 2.3 s the butterfly stands at y = 4.33, to two decimals, and clicks count from
            // then on.
            p.Wait(2.3f);
            Assert.Equal(4.33f, Host.Find("butterfly").transform.position.y, 2);
            p.Click(Fitting());
            p.Wait(3);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void ClicksWaitForTheButterflyAndThreeWrongFlowersLose()
    {
        var p = new Player("FlowerButterfly");
        string wrong = Flowers.First(f => f != Fitting());
        // A click while the butterfly is still on its way changes nothing, so Lives stays 3.
        p.Click(wrong);
        Assert.Equal(3, Lives);
        p.Wait(2.3f);
        // The wrong flower is clicked twice and another wrong one once, leaving 1 life: a repeated
        // click on the same wrong flower is free.
        p.Click(wrong);
        p.Click(wrong);
        p.Click(Flowers.Single(f => f != wrong && f != Fitting()));
        Assert.Equal(1, Lives);
        p.Click(Fitting());
        p.Wait(5.3f);
        // After the right answer and 5.3 s, one more wrong flower takes the last life.
        p.Click(Flowers.First(f => f != Fitting()));
        Assert.Equal("lost", p.Result);
    }
}
