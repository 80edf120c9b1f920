/*
 * Reads levels.json once, keeping each array element both as a Level and as its tutorial string,
 * and gives Engine a builder for each of the three scenes to run when that scene loads. Each
 * builder makes the scene's objects and fills the public fields the game scripts read. It keeps
 * prefab objects under an inactive Prefabs root until they are copied. The small helpers make
 * named objects, components, buttons, boxes and sound clips.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes in code, as the project's scene files would: the objects, the prefabs
/// under an inactive holder, the public fields and the buttons. Art is blank.
/// </summary>
public static class Scenes
{
    static Level[] levels;
    static string[] tutorials;

    public static void Register()
    {
        // IncludeFields lets public fields, not only properties, be filled from the JSON, and the
        // enum converter reads enum values written as their names.
        var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        // levels.json must sit next to the executable and hold a top-level array; every element
        // also needs a tutorial property, or GetProperty throws KeyNotFoundException.
        var file = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels.json"))).RootElement;
        levels = file.EnumerateArray().Select(level => level.Deserialize<Level>(options)).ToArray();
        // The same array is walked twice, so tutorials[i] belongs to levels[i].
        tutorials = file.EnumerateArray().Select(level => level.GetProperty("tutorial").GetString()).ToArray();

        Engine.AddScene("Title", Title);
        Engine.AddScene("PlayScene", PlayScene);
        Engine.AddScene("End", End);
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        // The constructor already puts the object in the world; an object hidden in the frame it
        // was made prints no hide line.
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static void AddButton(string name, Action onClick, Transform parent = null)
    {
        Add<Button>(name, parent).onClick = onClick;
    }

    static AudioClip Clip(string name, float length)
    {
        return new AudioClip { name = name, length = length };
    }

    static BoxCollider AddBox(GameObject owner, Vector3 center, Vector3 size, bool trigger = false)
    {
        var box = owner.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static Transform Prefabs()
    {
        // The holder is inactive, so nothing under it is woken, updated or found by
        // FindObjectsOfType. Instantiate copies each object's own active flag, so a copy placed at
        // the root or under an active parent is live.
        return Make("Prefabs", null, false).transform;
    }

    static void AddAudioManager(Transform prefabs)
    {
        var audioPrefab = Make("Audio", prefabs);
        audioPrefab.AddComponent<AudioSource>();
        Add<AudioManager>("AudioManager").audioPrefab = audioPrefab;
    }

    static void Title()
    {
        var prefabs = Prefabs();
        Add<SaveManager>("SaveManager");
        var music = Add<AudioSource>("BGM");
        music.clip = Clip("music", 60f);
        music.loop = true;
        // With playOnAwake, the engine starts the music through Begin when the source wakes, so no
        // play line is printed for it.
        music.playOnAwake = true;
        music.gameObject.AddComponent<BGM>();
        AddAudioManager(prefabs);

        var menu = Add<MenuManager>("MenuManager");
        var panel = Add<LevelSelectionPanel>("Levels").transform;
        for (int i = 0; i < levels.Length; ++i)
        {
            // A fresh copy per pass gives each lambda its own index; capturing i would leave every
            // button with levels.Length. Indices are 0-based and names 1-based, so Level1 starts
            // level 0.
            int level = i;
            AddButton("Level" + (i + 1), () => menu.StartLevel(level), panel);
        }
        AddButton("Quit", menu.Quit);

        var control = Add<AudioControl>("AudioControl");
        control.bgmDisabled = Make("MusicOff", control.transform, false);
        control.soundDisabled = Make("SoundOff", control.transform, false);
        AddButton("Music", control.ToggleBGM);
        AddButton("Sound", control.ToggleSound);
    }

    static void PlayScene()
    {
        var prefabs = Prefabs();
        // The camera looks straight down with screen-up along -z; the hand rides with it, between
        // the camera and the grid.
        var cameraContainer = Make("CameraContainer").transform;
        var camera = Add<Camera>("Main Camera", cameraContainer).transform;
        camera.localPosition = new Vector3(0f, 20f, 0f);
        // Working through LookRotation, forward (0,-1,0) and up (0,0,-1) give right = up x forward
        // = (-1,0,0), so screen-right is world -x.
        camera.localRotation = Quaternion.LookRotation(new Vector3(0f, -1f, 0f), new Vector3(0f, 0f, -1f));
        var hand = Add<Hand>("Hand", cameraContainer);
        hand.tileLength = 0.5f;
        // Because screen-up is -z, the +2.5 z offset puts the hand below the view centre, at y 10,
        // halfway down from the camera.
        hand.transform.localPosition = new Vector3(0f, 10f, 2.5f);

        var player = Add<CharacterController>("Player");
        player.radius = 0.25f;
        player.height = 1f;
        // Radius 0.25, height 1 and center y 0.5 make the capsule span y 0 to 1, standing on the
        // tile floor, whose top is at y 0.
        player.center = new Vector3(0f, 0.5f, 0f);
        player.gameObject.AddComponent<Player>().speed = 2f;
        Add<Animator>("Model", player.transform);

        var grid = Add<TileGrid>("TileGrid");
        grid.cameraContainer = cameraContainer;
        grid.player = player.gameObject;
        grid.boundsLinePrefab = Add<LineRenderer>("BoundsLine", prefabs).gameObject;
        grid.circlePrefab = Make("Circle", prefabs);
        grid.errorParticle = Make("ErrorParticle", prefabs);
        grid.placeSound = Clip("place", 0.2f);
        grid.errorSound = Clip("error", 0.2f);

        var game = Add<GameManager>("GameManager");
        game.allLevels = levels;
        game.grid = grid;
        game.hand = hand;
        game.tilePrefab = TilePrefab(prefabs);
        game.previewParticlePrefab = Make("PreviewParticle", prefabs);
        // In KeyType order.
        game.counters = new[] { AddCounter("SwordCount"), AddCounter("KeyCount") };
        game.placeText = Make("PlaceText", null, false);
        game.fadeBlack = Add<Image>("FadeBlack");
        game.fadeBlack.gameObject.SetActive(false);
        game.stairsSound = Clip("stairs", 1f);
        AddAudioManager(prefabs);

        var tutorial = Add<Tutorial>("Tutorial");
        tutorial.tutorials = tutorials.Select((text, i) =>
        {
            var shown = Add<Text>("Tutorial" + (i + 1), tutorial.transform);
            shown.text = text;
            shown.gameObject.SetActive(false);
            return shown.gameObject;
        }).ToArray();

        AddButton("Reload", game.Reload);
        AddButton("Title", game.ReturnToTitle);
    }

    static KeyCounter AddCounter(string name)
    {
        var text = Add<Text>(name);
        text.text = "x0";
        return text.gameObject.AddComponent<KeyCounter>();
    }

    /// <summary>
    /// A floor box with its top at y 0, the five wall models (N is -z, E -x, S +z, W +x), the four
    /// edge renderers and the contents in Content order.
    /// </summary>
    static GameObject TilePrefab(Transform prefabs)
    {
        var tile = Add<Tile>("Tile", prefabs);
        // Center y -0.05 and height 0.1 give a 1 by 1 slab from y -0.1 up to 0.
        AddBox(tile.gameObject, new Vector3(0f, -0.05f, 0f), new Vector3(1f, 0.1f, 1f));
        // The edge directions are in NESW order, so "NESW".IndexOf of a letter picks its
        // direction.
        var edges = new[] { new Vector3(0f, 0f, -1f), new Vector3(-1f, 0f, 0f), new Vector3(0f, 0f, 1f), new Vector3(1f, 0f, 0f) };
        // Each model's letters are the sides it walls: NS is two opposite sides, and NE is two
        // adjacent ones.
        var models = new[] { ("WallOne", "N"), ("WallTwo", "NS"), ("WallTwoCorner", "NE"), ("WallThree", "NES"), ("WallFour", "NESW") };
        tile.walls = models.Select(model =>
        {
            var wall = Make(model.Item1, tile.transform, false);
            foreach (var side in model.Item2.Select(d => "NESW".IndexOf(d)))
            {
                var thin = edges[side] * 0.9f;
                // For N, edge (0,0,-1) gives center (0,0.5,-0.45) and size (1,1,1) minus (0,0,0.9)
                // = (1,1,0.1). That is a wall 0.1 thick and 1 high whose outer face is at z -0.5.
                AddBox(wall, edges[side] * 0.45f + Vector3.up * 0.5f, Vector3.one - new Vector3(MathF.Abs(thin.x), 0f, MathF.Abs(thin.z)));
            }
            return wall;
        }).ToArray();
        tile.transitionRenderer = "NESW".Select(side => Add<Renderer>("Edge" + side, tile.transform)).ToArray();
        tile.transitionMaterials = Enum.GetNames<TileDefinition.TransitionType>().Select(name => new Material { name = name }).ToArray();

        var pickup = Clip("pickup", 0.2f);
        var open = Clip("open", 0.2f);
        // Each Lock's keyToOpen matches the keyType of the Key listed before it, pairing Sword
        // with Monster and Key with Door.
        tile.contents = new[]
        {
            null,
            AddContent<Key>("Sword", prefabs, true, key => { key.keyType = Key.KeyType.Sword; key.pickupSound = pickup; }),
            AddContent<Lock>("Monster", prefabs, false, lockComponent => { lockComponent.keyToOpen = Key.KeyType.Sword; lockComponent.openSound = open; }),
            AddContent<Key>("Key", prefabs, true, key => { key.keyType = Key.KeyType.Key; key.pickupSound = pickup; }),
            AddContent<Lock>("Door", prefabs, false, lockComponent => { lockComponent.keyToOpen = Key.KeyType.Key; lockComponent.openSound = open; }),
            AddContent<Exit>("Exit", prefabs, true, exit => { }),
        };
        return tile.gameObject;
    }

    // Items and the stairs are 0.5-wide triggers; locks are solid and 0.8 wide.
    static GameObject AddContent<T>(string name, Transform prefabs, bool trigger, Action<T> set) where T : Component, new()
    {
        var content = Add<T>(name, prefabs);
        set(content);
        var width = trigger ? 0.5f : 0.8f;
        // The box is centred at y 0.5 with height 1, so it spans y 0 to 1 above the floor; a
        // 0.8-wide lock leaves a gap of 0.1 to each tile edge.
        AddBox(content.gameObject, Vector3.up * 0.5f, new Vector3(width, 1f, width), trigger);
        return content.gameObject;
    }

    static void End()
    {
        var end = Add<EndManager>("EndManager");
        AddButton("Menu", end.ReturnToMenu);
        AddButton("Quit", end.Quit);
    }
}
