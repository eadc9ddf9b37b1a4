using System;
using System.Collections.Generic;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

/// <summary>
/// Each game's scene, built as its Unity scene would be: every public field the game reads is
/// wired to blank placeholder objects named for what they show.
/// </summary>
public static partial class Scenes
{
    public static readonly Dictionary<string, Func<MainGameScript>> Games = new Dictionary<string, Func<MainGameScript>>
    {
        ["AnimalPairs"] = AnimalPairs,
        ["AmobaeUniter"] = AmobaeUniter,
        ["ClickerGame"] = ClickerGame,
        ["DifferentClicker"] = DifferentClicker,
        ["ShadowGame"] = ShadowGame,
        ["FlowerButterfly"] = FlowerButterfly,
        ["RobotClicker"] = RobotClicker,
        ["PlantFlowers"] = PlantFlowers,
        ["GrowFlower"] = GrowFlower,
        ["FeedShark"] = FeedShark,
        ["FishEatingFish"] = FishEatingFish,
    };

    static readonly string[] Animals = { "cat", "dog", "cow", "horse", "pig", "sheep" };
    static readonly string[] Colours = { "red", "yellow", "blue", "green" };

    /// <summary>The game's script on an object of its own, each field named in clips wired to a clip of that name.</summary>
    static T Game<T>(params string[] clips) where T : MainGameScript, new()
    {
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        T game = new GameObject(typeof(T).Name).AddComponent<T>();
        foreach (string clip in clips) typeof(T).GetField(clip).SetValue(game, Clip(clip, clip == "bg" ? 30 : 1));
        return game;
    }

    static AudioClip Clip(string name, float seconds = 1)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>A place that shows nothing.</summary>
    static Transform Point(string name, float x, float y, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go.transform;
    }

    /// <summary>A blank sprite.</summary>
    static GameObject Sprite(string name, float x, float y, Transform parent = null)
    {
        GameObject go = Point(name, x, y, parent).gameObject;
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject ReListenButton()
    {
        return Clickable(Sprite("reListenButton", 7, -4));
    }

    static T Clickable<T>(T target) where T : UnityEngine.Object
    {
        ((target as GameObject) ?? ((Component)(object)target).gameObject).AddComponent<CircleCollider2D>();
        return target;
    }

    /// <summary>An ObjectSequence of blank sprites, its first one showing.</summary>
    static ObjectSequence Sequence(string name, float x, float y, IEnumerable<string> children, bool clickableChildren = false)
    {
        Transform root = Point(name, x, y);
        ObjectSequence sequence = root.gameObject.AddComponent<ObjectSequence>();
        sequence.children = children.Select(child => Sprite(child, x, y, root)).ToArray();
        if (clickableChildren) Array.ForEach(sequence.children, child => Clickable(child));
        sequence.setCurrentChildIndex(0);
        return sequence;
    }

    static ObjectSequence[] Sequences(string name, int count, Func<int, float> x, float y, IEnumerable<string> children, bool clickableChildren = false)
    {
        return Enumerable.Range(0, count).Select(i => Sequence(name + i, x(i), y, children, clickableChildren)).ToArray();
    }

    static T Hidden<T>(T target) where T : Component
    {
        target.gameObject.SetActive(false);
        return target;
    }

    /// <summary>A short particle effect, kept out of the scene.</summary>
    static ParticleSystemCleaner Effect(string name)
    {
        var go = new GameObject(name);
        Engine.MakePrefab(go);
        go.AddComponent<ParticleSystem>().duration = 1;
        return go.AddComponent<ParticleSystemCleaner>();
    }

    static LifeHUD Lives()
    {
        Transform root = Point("lives", -8, 4.5f);
        LifeHUD hud = root.gameObject.AddComponent<LifeHUD>();
        hud.lifeIcons = Enumerable.Range(0, 3).Select(i => Sprite("life" + i, -8 + i, 4.5f, root)).ToArray();
        return hud;
    }

    static GameObject Prefab(GameObject go)
    {
        Engine.MakePrefab(go);
        return go;
    }

    /// <summary>Six spawn points: three on the left edge, then three on the right.</summary>
    static Transform[] SpawnPositions()
    {
        return Enumerable.Range(0, 6).Select(i => Point("spawn" + i, i < 3 ? -10 : 10, 3 - 3 * (i % 3))).ToArray();
    }
}
