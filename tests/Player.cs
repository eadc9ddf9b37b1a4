using System;
using System.IO;
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays a game through the example's scene as a child would: reads, listens, clicks, steers, waits.</summary>
public class Player
{
    public readonly Host host;
    private readonly StringWriter heard = new StringWriter();

    public Player(string game)
    {
        Console.SetOut(heard);
        host = new Host(game);
    }

    public string Result => host.Result;

    /// <summary>The last prompt the voice said, without its "say_".</summary>
    public string Said => heard.ToString().Split('\n').Last(line => line.StartsWith("sound: say_")).Trim().Substring("sound: say_".Length);

    public int SoundsHeard(string clip) => heard.ToString().Split('\n').Count(line => line.Trim() == "sound: " + clip);

    public bool Logged(string text) => heard.ToString().Contains(text);

    public static bool Shows(string path) => Host.Find(path)?.activeInHierarchy == true;

    public static ObjectSequence Sequence(string path) => Host.Find(path).GetComponent<ObjectSequence>();

    /// <summary>The name of what a sequence shows.</summary>
    public static string Current(string path) => Current(Host.Find(path));

    public static string Current(GameObject go) => go.GetComponent<ObjectSequence>().CurrentChild.name;

    public static Color ColourOf(string path) => Sequence(path).CurrentChild.GetComponent<SpriteRenderer>().color;

    public static int Lives => Enumerable.Range(0, 3).Count(i => Shows("lives/life" + i));

    /// <summary>Where the swimming fish nearest to from is among those that fit, if any.</summary>
    public static Vector3? NearestFish(Vector3 from, Func<GameObject, bool> fits)
    {
        return Engine.Objects.Where(go => go.name == "fish(Clone)" && fits(go))
            .Select(go => (Vector3?)go.transform.position).OrderBy(at => Vector3.Distance(at.Value, from)).FirstOrDefault();
    }

    public static string[] Paths(string name, int count) => Enumerable.Range(0, count).Select(i => name + i).ToArray();

    public void Click(string path)
    {
        Assert.True(host.Click(path), "cannot click " + path);
    }

    public void Wait(float seconds) => host.Wait(seconds);

    /// <summary>Relisten while the prompt plays adds nothing; once it has finished, it plays the prompt again.</summary>
    public void Relisten()
    {
        string prompt = "say_" + Said;
        int before = SoundsHeard(prompt);
        Click("reListenButton");
        Assert.Equal(before, SoundsHeard(prompt));
        Wait(1.1f);
        Click("reListenButton");
        Assert.Equal(before + 1, SoundsHeard(prompt));
    }

    /// <summary>Steers with the mouse towards where target is, a moment at a time, until done says so.</summary>
    public void Steer(Func<Vector3?> target, Func<bool> done, float seconds, float step = 0.1f)
    {
        for (float t = 0; t < seconds && !done() && Result == null; t += step)
        {
            Vector3? to = target();
            if (to != null) host.Mouse(to.Value.x, to.Value.y);
            Wait(step);
        }
    }
}
