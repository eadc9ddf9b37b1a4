using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// Does Unity's part for one game: builds its scene, runs the engine stand-in's frames and feeds
/// it the player's clicks and mouse.
/// </summary>
public class Host
{
    public readonly MainGameScript game;

    /// <summary>Builds the game's scene and runs its first frame, where the game starts.</summary>
    public Host(string gameName)
    {
        Engine.Reset();
        game = Scenes.Games[gameName]();
        Engine.Frame();
    }

    /// <summary>"won" or "lost" once the game has called die, else null.</summary>
    public string Result => game.result == 1 ? "won" : game.result == 0 ? "lost" : null;

    public static int Main(string[] args)
    {
        if (args.Length == 0 || !Scenes.Games.ContainsKey(args[0]))
        {
            Console.WriteLine("Games: " + string.Join(", ", Scenes.Games.Keys));
            return 1;
        }
        Console.WriteLine("Commands: show, click PATH, mouse X Y, wait SECONDS, quit");
        new Host(args[0]).Play(Console.In);
        return 0;
    }

    /// <summary>Reads commands until quit, the end of input or the end of the game.</summary>
    public void Play(TextReader input)
    {
        string line;
        while (Result == null && (line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.FirstOrDefault();
            if (command == "show" && words.Length == 1) Show().ForEach(Console.WriteLine);
            else if (command == "click" && words.Length == 2) Console.WriteLine(ClickCommand(words[1]));
            else if (command == "mouse" && words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y)) Mouse(x, y);
            else if (command == "wait" && words.Length == 2 && Number(words[1], out float seconds)) Wait(seconds);
            else if (command != null) Console.WriteLine("unknown command: " + line.Trim());
        }
        if (Result != null) Console.WriteLine("GAME OVER: " + Result);
    }

    private static string ClickCommand(string path)
    {
        GameObject go = Find(path);
        if (go == null) return "no such object: " + path;
        return Engine.Click(go) ? "clicked " + path : "cannot click " + path;
    }

    private static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>The path click takes: the names from the root down, joined by '/'.</summary>
    public static string PathOf(GameObject go)
    {
        Transform parent = go.transform.parent;
        return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
    }

    /// <summary>The scene's object at path, an active one first.</summary>
    public static GameObject Find(string path)
    {
        return Engine.Objects.Where(go => PathOf(go) == path).OrderBy(go => !go.activeInHierarchy).FirstOrDefault();
    }

    /// <summary>What a player sees: each active object that shows something, by its path.</summary>
    public List<string> Show()
    {
        var lines = new List<string>();
        foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy))
        {
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            ObjectSequence sequence = go.GetComponent<ObjectSequence>();
            Animator animator = go.GetComponent<Animator>();
            if (sprite == null && sequence == null && animator == null && go.GetComponent<ParticleSystem>() == null) continue;
            Transform t = go.transform;
            string line = PathOf(go) + string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##})", t.position.x, t.position.y);
            if (sprite != null && sprite.color != Color.white) line += ", colour " + sprite.color;
            if (t.localScale != Vector3.one) line += ", scale " + t.localScale;
            if (t.eulerAngles.z != 0) line += string.Format(CultureInfo.InvariantCulture, ", rotation {0:0.#}", t.eulerAngles.z);
            if (animator?.state != null) line += ", animator " + animator.state;
            if (sequence != null) line += ", current " + sequence.CurrentChild.name;
            lines.Add(line);
        }
        return lines;
    }

    public bool Click(string path)
    {
        GameObject go = Find(path);
        return go != null && Engine.Click(go);
    }

    /// <summary>Puts the mouse at world point x, y.</summary>
    public void Mouse(float x, float y)
    {
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
    }

    /// <summary>Lets seconds of game time pass, or less if the game ends.</summary>
    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.step) && Result == null; i++) Engine.Frame();
    }
}
