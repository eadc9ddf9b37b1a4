/*
 * Builds each game's scene by creating placeholder objects and wiring them into the game script's
 * public fields. It relies on the Scenes helpers: Game<T> makes the camera and the script,
 * Sequence and Sequences make ObjectSequences of blank sprites, and Clickable, Hidden, Prefab and
 * Effect adjust what they return. Each method returns the script so that Host can run it.
 */
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Visual;
using UnityEngine;

/// <summary>The scenes of the games, in the order of the README's table.</summary>
public static partial class Scenes
{
    static MainGameScript AnimalPairs()
    {
        // Each clip name must match a public field on the game type, because Game<T> sets it by
        // reflection; "bg" gets a 30-second clip and the others a 1-second one.
        var game = Game<AnimalPairs>("bg", "goodFX", "badFX", "clickFX");
        game.lifeHUD = Lives();
        game.goodEffectPrefab = Effect("goodEffect");
        // x = -5 + 2i places the six animals at -5, -3, -1, 1, 3 and 5. Clickable puts the
        // collider on each sequence root, not on its children.
        game.animals = Sequences("animal", 6, i => -5 + 2 * i, 0, Animals).Select(Clickable).ToArray();
        return game;
    }

    static MainGameScript AmobaeUniter()
    {
        var game = Game<AmobaeUniter>("bg", "goodFX", "badFX", "bamfFX", "clickFX");
        game.lifeHUD = Lives();
        game.goodEffectPrefab = Effect("goodEffect");
        game.poofEffectPrefab = Effect("poofEffect");
        game.creatures = Sequences("creature", 6, i => -5 + 2 * i, 0, Colours).Select(Clickable).ToArray();
        // Reads each creature's x, so the creatures must already exist; index i of creatureFaces
        // pairs with creature i.
        game.creatureFaces = game.creatures.Select(c => Sequence("face", c.transform.position.x, 0, new[] { "calm", "happy" })).ToArray();
        // Parents each face to its creature, so the face moves and hides with it.
        for (int i = 0; i < game.creatures.Length; i++) game.creatureFaces[i].transform.parent = game.creatures[i].transform;
        game.monster = Sprite("monster", -10, -4.5f);
        // Four positions for the monster, alternating between the left and right edges at the same
        // height.
        game.monsterMovePositions = new[] { Point("monsterStart0", -10, -4.5f), Point("monsterStart1", 10, -4.5f), Point("monsterEnd2", -10, -4.5f), Point("monsterEnd3", 10, -4.5f) };
        game.dotPrefab = Prefab(Sprite("dot", 0, 0));
        return game;
    }

    static MainGameScript ClickerGame()
    {
        var game = Game<ClickerGame>("bg", "goodFX", "badFX", "clickFX");
        game.lifeHUD = Lives();
        // Four items at x -4.5, -1.5, 1.5 and 4.5. The colliders go on the children, so clicks
        // land on the item that is showing rather than on the root.
        game.items = Sequences("item", 4, i => -4.5f + 3 * i, 0, new[] { "apple", "ball", "car", "duck", "hat", "kite" }, true);
        return game;
    }

    static MainGameScript DifferentClicker()
    {
        var game = Game<DifferentClicker>("bg", "goodFX", "badFX");
        game.lifeHUD = Lives();
        game.goodEffectPrefab = Effect("goodEffect");
        // Take(4) keeps cat, dog, cow and horse.
        game.animals = Sequences("animal", 4, i => -4.5f + 3 * i, -1, Animals.Take(4), true);
        game.netPrefab = Sequence("net", 0, 0, new[] { "open", "closing", "closed" });
        // The return value is ignored; the field keeps the ObjectSequence, whose object is now a
        // prefab.
        Prefab(game.netPrefab.gameObject);
        game.spawnY = 5;
        return game;
    }

    static MainGameScript ShadowGame()
    {
        var game = Game<ShadowGame>("bg", "goodFX", "badFX");
        game.lifeHUD = Lives();
        game.goodEffectPrefab = Effect("goodEffect");
        game.halfs = Sequence("halfs", 0, 2, Animals);
        // Sits at the same point as halfs but starts inactive.
        game.fullObject = Hidden(Sequence("fullObject", 0, 2, Animals));
        game.shadows = Sequences("shadow", 4, i => -4.5f + 3 * i, -2, Animals, true);
        foreach (ObjectSequence shadow in game.shadows)
        {
            // Show reports any colour other than white, so each shadow lists as black.
            foreach (GameObject child in shadow.children) child.GetComponent<SpriteRenderer>().color = Color.black;
        }
        return game;
    }

    static MainGameScript FlowerButterfly()
    {
        var game = Game<FlowerButterfly>("bg", "goodFX", "badFX");
        game.lifeHUD = Lives();
        game.goodEffectPrefab = Effect("goodEffect");
        game.butterfly = Sequence("butterfly", 0, -4, Colours);
        // Three flowers at x -5, 0 and 5.
        game.flowers = Sequences("flower", 3, i => -5 + 5 * i, 0, Colours).Select(Clickable).ToArray();
        return game;
    }

    static MainGameScript RobotClicker()
    {
        var game = Game<RobotClicker>("bg", "goodFX", "badFX");
        game.lifeHUD = Lives();
        game.goodEffectPrefab = Effect("goodEffect");
        game.robotParts = new[] { Sprite("cap", 0, 1.5f), Sprite("trunchi", 0, -1.48f), Sprite("picior_stang", -0.7f, -3.5f),
            Sprite("picior_drept", 0.7f, -3.5f), Sprite("hand_stanga", -1.8f, -1), Sprite("hand_dreapta", 1.8f, -1) }.Select(Clickable).ToArray();
        game.robotHead = Sequence("robotHead", 0, 1.5f, new[] { "calm", "angry" });
        // One clip per part kind, so both legs share "picior" and both hands share "hand".
        game.speechFX = new[] { "cap", "trunchi", "picior", "hand" }.Select(part => Clip("say_" + part)).ToArray();
        game.reListenButton = ReListenButton();
        return game;
    }

    static MainGameScript PlantFlowers()
    {
        var game = Game<PlantFlowers>("bg", "goodFX", "clickFX");
        string[] kinds = { "lalea", "trandafir", "margareta", "narcisa" };
        // Eight names, each kind's _mare followed by its _mic: lalea_mare, lalea_mic,
        // trandafir_mare and so on.
        string[] flowers = kinds.SelectMany(kind => new[] { kind + "_mare", kind + "_mic" }).ToArray();
        game.goodEffectPrefab = Effect("goodEffect");
        game.leftFlowers = Sequences("leftFlower", 2, i => -7 + 3 * i, 2, flowers).Select(Clickable).ToArray();
        // The planted flowers are clickable but start hidden.
        game.plantFlowers = Sequences("plantFlower", 3, i => -1 + 3 * i, -2, flowers).Select(Clickable).Select(Hidden).ToArray();
        // The size is the outer loop and the count the inner one, giving 2 × 4 × 3 = 24 clips. For
        // example, index 4 is say_2_trandafir_mare.
        game.speechFX = (from size in new[] { "mare", "mic" } from kind in kinds from count in new[] { 1, 2, 3 } select Clip($"say_{count}_{kind}_{size}")).ToArray();
        game.reListenButton = ReListenButton();
        return game;
    }

    static MainGameScript GrowFlower()
    {
        var game = Game<GrowFlower>("bg", "goodFX", "clickFX");
        game.goodEffectPrefab = Effect("goodEffect");
        game.cloudEffectPrefab = Effect("cloudEffect");
        game.cloudsToClick = Enumerable.Range(0, 3).Select(i => Clickable(Sprite("cloud" + i, -7 + 2 * i, 4))).ToArray();
        game.clouds = Sequences("rainCloud", 3, i => -2.4f + 2.4f * i, 2.5f, new[] { "white", "storm" }).Select(Clickable).ToArray();
        // Each bolt is a hidden child of its cloud. Hidden needs a Component, so it is passed the
        // Transform.
        game.cloudThunderBolts = game.clouds.Select(c => Hidden(Point("bolt", c.transform.position.x, 2.5f, c.transform))).ToArray();
        foreach (Transform bolt in game.cloudThunderBolts)
        {
            // With a SpriteRenderer, the bolt appears in Show once it is active; its "strike"
            // child marks y -1.
            bolt.gameObject.AddComponent<SpriteRenderer>();
            Point("strike", bolt.position.x, -1, bolt);
        }
        // The rain sprite goes through its transform for Hidden and is stored back as a
        // GameObject.
        game.rains = game.clouds.Select(c => Hidden(Sprite("rain", c.transform.position.x, 1.5f, c.transform).transform).gameObject).ToArray();
        // The clouds are hidden only after their bolts and rains have read their positions and
        // been parented.
        foreach (ObjectSequence cloud in game.clouds) Hidden(cloud);
        game.flowerSequences = new[] { "sunflower", "tulip" }.Select(kind => Sequence(kind, 0, -2, new[] { "seed", "sprout", "bud", "bloom" })).ToArray();
        game.flower = Sequence("flower", 0, -2, new string[0]);
        // Replaces the empty child list with the two flower sequences, so the outer sequence
        // switches kind while each inner one switches stage.
        game.flower.children = game.flowerSequences.Select(s => s.gameObject).ToArray();
        foreach (ObjectSequence s in game.flowerSequences) s.transform.parent = game.flower.transform;
        // Must run after the children are replaced: it shows sunflower and hides tulip.
        game.flower.setCurrentChildIndex(0);
        game.crito = Sequence("crito", 5, -3, new[] { "calm", "happy" });
        game.speechFX = new[] { "one", "two", "three" }.Select(n => Clip("say_" + n)).ToArray();
        game.reListenButton = ReListenButton();
        return game;
    }

    static MainGameScript FeedShark()
    {
        var game = Game<FeedShark>("bg", "goodFX", "badFX");
        game.lifeHUD = Lives();
        game.badEffectPrefab = Effect("badEffect");
        game.shark = Sprite("shark", 0, 0);
        game.shark.AddComponent<SharkController>();
        game.sharkAnimator = game.shark.AddComponent<Animator>();
        // The shark's collider is a trigger, while the fish colliders added below are not.
        game.shark.AddComponent<CircleCollider2D>().isTrigger = true;
        game.dot = Sequence("dot", 7, 4, Colours.Take(3));
        // Take(3) keeps red, yellow and blue, so speech clip i matches the dot and fish child i.
        game.speechFX = Colours.Take(3).Select(colour => Clip("say_" + colour)).ToArray();
        game.fishPrefab = Prefab(Sequence("fish", 0, 0, Colours.Take(3)).gameObject);
        game.fishPrefab.AddComponent<LittleFishController>();
        game.fishPrefab.AddComponent<CircleCollider2D>();
        // Six spawn points: x -10 then x 10, each at y 3, 0 and -3.
        game.fishSpawnPositions = SpawnPositions();
        game.cheerleaderAnimator = Sprite("cheerleader", -7, -4).AddComponent<Animator>();
        game.reListenButton = ReListenButton();
        return game;
    }

    static MainGameScript FishEatingFish()
    {
        var game = Game<FishEatingFish>("bg", "goodFX", "badFX");
        game.goodEffectPrefab = Effect("goodEffect");
        game.badEffectPrefab = Effect("badEffect");
        game.hungryFish = Sequence("hungryFish", 0, 0, new[] { "small", "medium", "big" });
        game.hungryFishController = game.hungryFish.gameObject.AddComponent<HungryFishController>();
        game.hungryFish.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        // Sizes 0 to 3 spread over the eleven fish the Randomizer draws from.
        game.fishPrefab = Prefab(Sequence("fish", 0, 0, new[] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 3, 3 }.Select(size => "fish_" + size)).gameObject);
        game.fishPrefab.AddComponent<FishController>();
        game.fishPrefab.AddComponent<CircleCollider2D>();
        game.fishSpawnPositions = SpawnPositions();
        game.progressBar = Sprite("progressBar", 0, 4.5f).transform;
        // Starts at zero width; Show lists the scale because it is not one.
        game.progressBar.localScale = new Vector3(0, 1, 1);
        return game;
    }
}
