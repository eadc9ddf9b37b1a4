/*
 * Plays the three voice-prompted games, RobotClicker, PlantFlowers and GrowFlower, through Player.
 * Each test reads the last spoken prompt and clicks the objects that match it. It then checks the
 * result, the lives and the faces shown. Each game's test also checks that relisten repeats the
 * prompt only after it has finished.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Player;

public class RobotClickerTests
{
    /// <summary>
    /// Each prompt is a substring of exactly one of these part names.
    /// </summary>
    static readonly string[] Parts = { "cap", "trunchi", "picior_stang", "picior_drept", "hand_stanga", "hand_dreapta" };

    [Fact]
    public void ClickingEveryNamedPartWins()
    {
        var p = new Player("RobotClicker");
        for (int question = 1; question <= 4; question++)
        {
            // The part to click is the first whose name contains the spoken word.
            Transform part = Host.Find(Parts.First(name => name.Contains(p.Said))).transform;
            Vector3 position = part.position, angles = part.eulerAngles;
            p.Click(part.name);
            p.Wait(0.1f);
            // Within 0.1 seconds the clicked part must have moved or turned.
            Assert.True(part.position != position || part.eulerAngles != angles);
            // The two-second pause lets the next question begin.
            p.Wait(2);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void RelistenWaitsForThePromptAndThreeWrongPartsLose()
    {
        var p = new Player("RobotClicker");
        p.Relisten();
        // Parts whose names the prompt does not name.
        string[] wrong = Parts.Where(name => !name.Contains(p.Said)).ToArray();
        p.Click(wrong[0]);
        p.Click(wrong[0]);
        // Lives counts the visible life0..life2 icons, so two wrong clicks leave 2.
        Assert.Equal(2, Lives);
        Assert.Equal("angry", Current("robotHead"));
        p.Wait(1.1f);
        // The angry face lasts under 1.1 seconds before the head turns calm again.
        Assert.Equal("calm", Current("robotHead"));
        p.Click(wrong[1]);
        p.Click(wrong[2]);
        // Two more wrong clicks end the game as lost.
        Assert.Equal("lost", p.Result);
    }
}

public class PlantFlowersTests
{
    static readonly string[] Samples = Paths("leftFlower", 2);

    /// <summary>
    /// Counts how many of the three plots plantFlower0..2 are showing.
    /// </summary>
    static int Planted => Paths("plantFlower", 3).Count(Shows);

    /// <summary>How many flowers the voice asks for, and the sample that shows the one asked.</summary>
    static (int count, string sample) Asked(Player p)
    {
        // The prompt splits on '_' into count, kind and colour, so "2_x_y" asks for two of the
        // sample showing "x_y". Both samples must share the asked kind.
        string[] said = p.Said.Split('_');
        Assert.All(Samples, s => Assert.StartsWith(said[1] + "_", Current(s)));
        return (int.Parse(said[0]), Samples.Single(s => Current(s) == said[1] + "_" + said[2]));
    }

    [Fact]
    public void PlantingWhatTheVoiceAsksFiveTimesWins()
    {
        var p = new Player("PlantFlowers");
        for (int round = 1; round <= 5; round++)
        {
            (int count, string sample) = Asked(p);
            for (int i = 0; i < count; i++) p.Click(sample);
            // The good effect must appear as soon as the asked number is planted.
            Assert.True(Shows("goodEffect(Clone)"));
            // The 1.1-second pause lets the next round start.
            p.Wait(1.1f);
        }
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void AWrongFlowerKeepsTheRoundOpenUntilRemovedAndAFourthIsNotPlanted()
    {
        var p = new Player("PlantFlowers");
        (int count, string sample) = Asked(p);
        // A wrong flower is planted first, so it sits in plantFlower0.
        p.Click(Samples.Single(s => s != sample));
        for (int i = 1; i < count; i++) p.Click(sample);
        while (Planted < 3) p.Click(sample);
        // A fourth click on full plots must plant nothing.
        p.Click(sample);
        Assert.Equal(3, Planted);
        // A wrong flower among the three keeps the round from being judged good.
        Assert.False(Shows("goodEffect(Clone)"));
        // Clicking plantFlower0 removes the wrong flower.
        p.Click("plantFlower0");
        // Removes surplus right flowers from plantFlower1 onward until at most count remain.
        for (int i = 1; Planted > count; i++) p.Click("plantFlower" + i);
        // When count is 3, only two right flowers are left after the removal, so one more is
        // planted.
        if (Planted < count) p.Click(sample);
        Assert.True(Shows("goodEffect(Clone)"));
    }

    [Fact]
    public void RelistenPlaysThePromptAgainOnceItHasFinished()
    {
        new Player("PlantFlowers").Relisten();
    }
}

public class GrowFlowerTests
{
    /// <summary>
    /// Maps the spoken word one, two or three to 1..3. Any other prompt gives 0.
    /// </summary>
    static int Asked(Player p) => Array.IndexOf(new[] { "one", "two", "three" }, p.Said) + 1;

    /// <summary>
    /// The flower's shown child is itself a sequence, and the stage is that child's shown child.
    /// </summary>
    static string Stage => Current("flower/" + Current("flower"));

    [Fact]
    public void ClickingAsManyCloudsAsSaidGrowsTheFlowerToItsLastStage()
    {
        var p = new Player("GrowFlower");
        foreach (string stage in new[] { "sprout", "bud", "bloom" })
        {
            for (int i = 0; i < Asked(p); i++) p.Click("cloud" + i);
            Assert.Equal("happy", Current("crito"));
            p.Wait(2.1f);
            // Each round's clicks grow the flower one stage within 2.1 seconds: sprout, then bud,
            // then bloom.
            Assert.Equal(stage, Stage);
        }
        p.Wait(1.5f);
        Assert.Equal("won", p.Result);
    }

    [Fact]
    public void ARainCloudUndoesAClickAndRelistenWaitsForThePrompt()
    {
        var p = new Player("GrowFlower");
        // Rounds are played until the prompt asks for three, so three clouds are in play.
        while (Asked(p) < 3)
        {
            for (int i = 0; i < Asked(p); i++) p.Click("cloud" + i);
            p.Wait(2.1f);
        }
        p.Relisten();
        p.Click("cloud0");
        p.Click("cloud1");
        p.Click("rainCloud0");
        Assert.True(Shows("cloud0"));
        Assert.True(Shows("rainCloud0"));
        // One rain-cloud click undoes one cloud click. cloud0 shows again and only one rain cloud
        // remains.
        Assert.False(Shows("rainCloud1"));
        p.Click("rainCloud0");
        Assert.True(Shows("cloud1"));
        Assert.False(Shows("rainCloud0"));
        // With both clicks undone, Crito goes back to calm.
        Assert.Equal("calm", Current("crito"));
        for (int i = 0; i < Asked(p); i++) p.Click("cloud" + i);
        Assert.Equal("happy", Current("crito"));
        // Once the asked clouds are clicked again, the number of rain clouds shown equals the
        // number asked.
        Assert.Equal(Asked(p), Paths("rainCloud", 3).Count(Shows));
    }
}
