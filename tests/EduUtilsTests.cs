/*
 * Tests four EduUtils helpers on their own. A Randomizer must not repeat a number until its pool
 * is used up, and numbers blocked in its rule must be skipped. An ObjectSequence must keep only
 * its current child active, and a LifeHUD must hide icons as lives drop. A played sound must end
 * after its clip unless it loops. Each test that builds GameObjects first calls Engine.Reset().
 */
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Sound;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

public class EduUtilsTests
{
    [Fact]
    public void RandomizerDrawsEachNumberOfItsInclusiveRangeOnceThenStartsOver()
    {
        var randomizer = new Randomizer(1, 3);
        // The range 1..3 is inclusive, so three draws sorted must be exactly 1, 2, 3 with no
        // repeat.
        int[] drawn = { randomizer.getRandom(), randomizer.getRandom(), randomizer.getRandom() };
        Assert.Equal(new[] { 1, 2, 3 }, drawn.OrderBy(n => n));
        // The rule records each drawn number as its last block.
        Assert.Equal(drawn[2], randomizer.randomRule.getLastBlock());
        Assert.False(randomizer.randomRule.hasNumbersLeft());
        // The pool is empty after three draws, yet a fourth draw still lands in 1..3 and refills
        // it, as the next assertion shows.
        Assert.InRange(randomizer.getRandom(), 1, 3);
        Assert.True(randomizer.randomRule.hasNumbersLeft());
    }

    [Fact]
    public void RandomizerOverAnArrayNeverDrawsABlockedNumber()
    {
        // A four-element array gives the indices 0..3 to draw from.
        var randomizer = new Randomizer(new object[4]);
        randomizer.randomRule.addBlock(2);
        Assert.Equal(2, randomizer.randomRule.getLastBlock());
        // Index 2 is blocked before any draw, so the three draws must be 0, 1 and 3.
        Assert.Equal(new[] { 0, 1, 3 }, new[] { randomizer.getRandom(), randomizer.getRandom(), randomizer.getRandom() }.OrderBy(n => n));
        randomizer.randomRule.Reset();
        // Four distinct values out of 0..3 means 2 was drawn again, so Reset cleared the block.
        Assert.Equal(4, Enumerable.Range(0, 4).Select(i => randomizer.getRandom()).Distinct().Count());
    }

    [Fact]
    public void ObjectSequenceShowsOnlyItsCurrentChild()
    {
        Engine.Reset();
        var sequence = new GameObject("sequence").AddComponent<ObjectSequence>();
        sequence.children = new[] { new GameObject("a"), new GameObject("b"), new GameObject("c") };
        sequence.setCurrentChildIndex(2);
        // Switching from index 2 to 1 checks that the child shown before is hidden again, not only
        // that the new one shows.
        sequence.setCurrentChildIndex(1);
        Assert.Equal(new[] { false, true, false }, sequence.children.Select(c => c.activeSelf));
        Assert.Equal("b", sequence.CurrentChild.name);
    }

    [Fact]
    public void LifeHUDHidesAnIconALifeDownToZero()
    {
        Engine.Reset();
        var hud = new GameObject("lives").AddComponent<LifeHUD>();
        hud.lifeIcons = new[] { new GameObject("life0"), new GameObject("life1") };
        // With two icons the first loss returns 1 and hides the last icon, index 1.
        Assert.Equal(1, hud.decreaseLifes());
        Assert.False(hud.lifeIcons[1].activeSelf);
        Assert.Equal(0, hud.decreaseLifes());
        // A further loss at zero stays at zero.
        Assert.Equal(0, hud.decreaseLifes());
    }

    [Fact]
    public void APlayedSoundStopsAfterItsClipUnlessLoopedAndPlaysAgain()
    {
        Engine.Reset();
        SoundManager.reset();
        SoundManager manager = SoundManager.getInstance();
        // 22050 samples at 44100 Hz make a half-second clip.
        AudibleSound once = manager.Play(manager.addSound(AudioClip.Create("once", 22050, 1, 44100, false), "VOICE"));
        AudibleSound looped = manager.Play(manager.addSound(AudioClip.Create("looped", 22050, 1, 44100, false)));
        looped.loop = true;
        // These frames must outlast the half-second clip for the assertions to hold.
        for (int i = 0; i < 26; i++) Engine.Frame();
        Assert.False(once.isPlaying);
        Assert.True(looped.isPlaying);
        // Play on a finished sound starts it again.
        once.Play();
        Assert.True(once.isPlaying);
    }
}
