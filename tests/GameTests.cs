/*
 * xUnit tests that drive the game through typed commands (press, click, rclick, move, wait) and
 * check the lines the engine prints and the state left in static and instance fields. The
 * constructor points Application.persistentDataPath at a new temporary folder and starts a run,
 * and Dispose deletes that folder. NewRun can write a save file first, then resets the static
 * fields that outlive a run, sends engine output into the shared lines list and calls
 * Program.Start. Play clears that list, runs its commands in order and returns a copy, so each
 * assertion sees only what its own commands printed. Test parallelization is off because all tests
 * share this static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Side = TileDefinition.TransitionType;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh run of the game with a save folder of its own, played through the commands
/// a player types; the asserts read the printed lines and the game's state.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Selects and lays both hand tiles of level 1, unturned; the stairs tests use this to reach
    /// the exit with every tile laid.
    /// </summary>
    static readonly string[] layLevel1 = { "press Level1", "click 375 50", "click 400 300", "click 425 50", "click 500 300" };
    /// <summary>
    /// Cell 350 250 is clicked once before and once after two right-clicks turn the preview half
    /// round, as the Level2 runs below do with a single turn.
    /// </summary>
    static readonly string[] layLevel3 =
    {
        "press Level3", "click 350 50", "click 350 250", "rclick", "rclick", "click 350 250",
        "click 400 50", "click 450 250", "click 450 50", "click 450 350",
    };

    /// <summary>
    /// NewRun points Engine.output at this list's Add, so every printed line lands here until Play
    /// clears it.
    /// </summary>
    readonly List<string> lines = new List<string>();
    readonly string saveFile;

    public GameTests()
    {
        // xUnit builds a new instance for each test, so each test reads and writes save.dat in a
        // folder of its own.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        saveFile = Path.Combine(Application.persistentDataPath, "save.dat");
        NewRun();
    }

    public void Dispose()
    {
        // Deletes recursively, so the save file goes with the folder.
        Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>
    /// The save is written before Program.Start so the new run finds it when it starts; a null save
    /// leaves whatever file is already there.
    /// </summary>
    void NewRun(byte[] save = null)
    {
        if (save != null)
        {
            File.WriteAllBytes(saveFile, save);
        }
        // These statics outlive a run; without the reset, the level, the loaded save, the music
        // object and the sound switches of the previous run would carry into this one, and a
        // second NewRun in the same test would not read its new save.
        GameManager.levelNumber = 0;
        SaveManager.loaded = false;
        SaveManager.lastLevelReached = 0;
        BGM.created = false;
        AudioControl.BGMon = AudioControl.soundOn = true;
        Engine.output = lines.Add;
        Program.Start();
    }

    List<string> Play(params string[] commands)
    {
        lines.Clear();
        foreach (var command in commands)
        {
            Program.Run(command);
        }
        // Returns a copy because the next Play clears the shared list.
        return lines.ToList();
    }

    static GameObject Find(string name)
    {
        // First throws if no object has that name, which fails the test.
        return UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.gameObject.name == name).gameObject;
    }

    [Fact]
    public void TitleOpensOnlyTheLevelsReached()
    {
        // A fresh run opens only the first level; levelNumber 0 is Level1.
        Assert.Equal(new[] { "Level2 is locked" }, Play("press Level2"));
        Assert.Contains("scene PlayScene", Play("press Level1"));
        Assert.Equal(0, GameManager.levelNumber);
    }

    [Fact]
    public void MusicAndSoundSwitchesHoldAcrossScenes()
    {
        Assert.Equal(new[] { "stop music", "show MusicOff", "show SoundOff" }, Play("press Music", "press Sound"));
        // With sound off a wrong placement still makes its error particle but plays no error
        // sound.
        var level = Play("press Level1", "click 375 50", "click 500 300");
        Assert.DoesNotContain("play error", level);
        Assert.Contains("new ErrorParticle(Clone) at (-3, 0, 0.5)", level);
        // Back on the title both switches are still shown off.
        Assert.Equal(new[] { "scene Title", "show MusicOff", "show SoundOff", "destroy BGM" }, Play("press Title"));
        Assert.Equal(new[] { "play music", "hide MusicOff" }, Play("press Music"));
    }

    [Fact]
    public void LevelStartLaysTheGridHandCameraAndTutorial()
    {
        var start = Play("press Level1");
        Assert.Contains("new Tile(Clone) at (-0.5, 0, 0.5) turned 2", start);
        Assert.Contains("new Tile(Clone) at (-1.25, 11, 3)", start);
        Assert.Contains("new Tile(Clone) at (-1.75, 11, 3)", start);
        // Four bounds lines are made when the grid is laid.
        Assert.Equal(4, start.Count(line => line.StartsWith("new BoundsLine")));
        Assert.Contains("show Tutorial1", start);
        Assert.Equal("(-1.5, 21, 0.5)", Camera.main.transform.position.ToString());
    }

    [Fact]
    public void ClickingAHandTileSelectsItAndShowsItsPreviewOverAnEmptyCell()
    {
        Play("press Level1", "click 375 50");
        var preview = GameManager.Instance.previewTile;
        Assert.Equal(TileDefinition.Content.Exit, preview.GetComponent<Tile>().definition.content);
        Assert.False(preview.activeSelf);
        Assert.Contains("show Tile(Clone)", Play("click 500 300"));
        Assert.Equal("(-2.5, 0, 0.5)", preview.transform.position.ToString());
    }

    [Fact]
    public void RightClickTurnsThePreviewAQuarter()
    {
        Play("press Level1", "click 375 50", "click 500 300", "rclick");
        var preview = GameManager.Instance.previewTile;
        Assert.Equal(1, preview.GetComponent<PreviewTile>().rotations);
        // One quarter turn points the preview's forward along +x.
        Assert.Equal("(1, 0, 0)", preview.transform.forward.ToString());
    }

    [Fact]
    public void LayingATileHidesItsHandTileAndALaidCellTakesNoOther()
    {
        var laid = Play("press Level1", "click 375 50", "click 400 300");
        Assert.Contains("play place", laid);
        Assert.Contains("new Tile(Clone) at (-1.5, 0, 0.5)", laid);
        Assert.Contains("hide Tile(Clone)", laid);
        Assert.Null(GameManager.Instance.previewTile);
        // Neither a second tile on the laid cell nor a click at 300 300 prints a placement or an
        // error line.
        Assert.DoesNotContain(Play("click 425 50", "click 400 300", "click 300 300"), line => line.Contains("place") || line.Contains("error"));
    }

    [Fact]
    public void PlacementMarksEachWrongEdgeAndTheBorderCountsAsWall()
    {
        // Turned once, the Two tile shows Pavement north and south against the border, and Wall
        // west against the start tile's Pavement; east faces an empty cell and passes.
        Assert.Contains("new ErrorParticle(Clone) at (-3, 0, 0.5)", Play("press Level1", "click 375 50", "click 500 300"));
        // After one right-click the turned tile breaks three edges at 400 300, one particle for
        // each.
        var wrong = Play("rclick", "click 400 300");
        Assert.Contains("play error", wrong);
        // Substring(28) drops the prefix "new ErrorParticle(Clone) at ", which is 4 + 13 + 7 + 4 =
        // 28 characters, leaving the position.
        Assert.Equal(new[] { "(-1.5, 0, 0)", "(-1.5, 0, 1)", "(-1, 0, 0.5)" },
            wrong.Where(line => line.StartsWith("new ErrorParticle")).Select(line => line.Substring(28)));
        // Three more right-clicks make four quarter turns, the tile is unturned again, and it lays
        // at 400 300 as in the test above.
        Assert.Contains("play place", Play("rclick", "rclick", "rclick", "click 400 300"));
    }

    [Fact]
    public void WallsAndEmptyCellsBlockTheHero()
    {
        Play("press Level1");
        // Each move is checked by the last printed line, the hero's position once that move ends.
        Assert.Equal("player at (-0.74, 0.1, 0.5)", Play("move 1 0 0.5").Last());
        Assert.Equal("player at (-0.38, 0.1, 0.5)", Play("move -1 0 0.5").Last());
        Assert.Equal("player at (-0.38, 0.1, 0.38)", Play("move 0 1 0.5").Last());
    }

    [Fact]
    public void PickingUpAKeyCountsIt()
    {
        // BitConverter.GetBytes(1) writes the four bytes of the int 1, so Level2 opens.
        NewRun(BitConverter.GetBytes(1));
        var pickup = Play("press Level2", "click 450 50", "click 350 250", "rclick", "click 350 250", "move 0 -1 0.5");
        Assert.Contains("play pickup", pickup);
        Assert.Contains("text KeyCount x1", pickup);
        Assert.Contains("destroy Key(Clone)", pickup);
        Assert.Equal(1, GameManager.Instance.keys[Key.KeyType.Key]);
    }

    [Fact]
    public void TheMonsterBlocksUntilTheSwordBeatsItAndTheLastStairsEndTheGame()
    {
        NewRun(BitConverter.GetBytes(2));
        Play(layLevel3);
        // The monster holds the hero at z 0.82 while no sword is held.
        Assert.Equal("player at (-0.5, 0.1, 0.82)", Play("move 0 -1 0.5").Last());
        Assert.Contains("text SwordCount x1", Play("move 0 1 0.16", "move 1 0 0.5", "move -1 0 0.5"));
        var beaten = Play("move 0 -1 0.6");
        // The sword is spent before the open sound plays.
        Assert.Equal(new[] { "text SwordCount x0", "play open" }, beaten.Take(2));
        Assert.Contains("destroy Monster(Clone)", beaten);
        Assert.Equal("player at (-0.5, 0.1, 1.62)", beaten.Last());
        Assert.Contains("scene End", Play("move 1 0 0.5", "wait 1"));
        // The save still holds 2 after the last level is beaten, since no higher level is reached.
        Assert.Equal(2, BitConverter.ToInt32(File.ReadAllBytes(saveFile)));
        Assert.Equal(new[] { "quit" }, Play("press Quit"));
        // NewRun does not reset Application.quitting, so it is cleared here by hand before the
        // next command.
        Application.quitting = false;
        Assert.Equal("scene Title", Play("press Menu")[0]);
    }

    [Fact]
    public void TheStairsWaitForEveryTileThenTheNextLevelLoadsAndIsSaved()
    {
        var early = Play("press Level1", "click 375 50", "click 400 300", "move 1 0 0.5");
        Assert.Contains("show PlaceText", early);
        // Three seconds later the message is hidden.
        Assert.Equal(new[] { "hide PlaceText" }, Play("wait 3").Where(line => line.Contains("PlaceText")));
        var reached = Play("click 425 50", "click 500 300", "move -1 0 0.5", "move 1 0 0.5");
        Assert.Contains("play stairs", reached);
        Assert.Contains("show FadeBlack", reached);
        // Touching the stairs again during the fade changes nothing.
        lines.Clear();
        // ReachExit is called directly to show that a second touch while the screen fades prints
        // nothing.
        GameManager.Instance.ReachExit();
        Assert.Empty(lines);
        Assert.Contains("scene PlayScene", Play("wait 1"));
        Assert.Equal(1, GameManager.levelNumber);
        // Finishing level index 0 saves 1, the next level reached.
        Assert.Equal(BitConverter.GetBytes(1), File.ReadAllBytes(saveFile));
    }

    [Fact]
    public void ProgressIsSavedOnlyWhenItMovesForward()
    {
        NewRun(BitConverter.GetBytes(2));
        Play(layLevel1);
        Assert.Contains("scene PlayScene", Play("move 1 0 0.5", "wait 1"));
        // Finishing level 1 would save 1, which is below the saved 2, so the file is left as it
        // was.
        Assert.Equal(BitConverter.GetBytes(2), File.ReadAllBytes(saveFile));
    }

    [Fact]
    public void ReloadPutsTheTilesBackInHandAndZeroesTheCounters()
    {
        NewRun(BitConverter.GetBytes(1));
        Play("press Level2", "click 450 50", "click 350 250", "rclick", "click 350 250", "move 0 -1 0.5");
        var reload = Play("press Reload");
        Assert.Contains("text KeyCount x0", reload);
        // Reload destroys the four tiles of the level and leaves four Tile objects.
        Assert.Equal(4, reload.Count(line => line == "destroy Tile(Clone)"));
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Tile>().Length);
        Assert.False(GameManager.Instance.hand.AllTilesPlaced());
        // With the laid tiles back in hand the hero is blocked again at z 0.74.
        Assert.Equal("player at (-0.5, 0.1, 0.74)", Play("move 0 -1 0.5").Last());
    }

    [Fact]
    public void TitleButtonsLeaveThePlaySceneAndQuit()
    {
        Assert.Contains("scene Title", Play("press Level1", "press Title"));
        Assert.Equal(new[] { "quit" }, Play("press Quit"));
        Assert.True(Application.quitting);
    }

    [Fact]
    public void ANewRunOpensTheLevelsReachedAndABrokenSaveStartsOver()
    {
        NewRun(BitConverter.GetBytes(1));
        Assert.True(Find("Level2").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal(new[] { "Level3 is locked" }, Play("press Level3"));
        // A single byte is too short to hold an int, so the run starts over at level 0 and Level2
        // is locked again.
        NewRun(new byte[] { 1 });
        Assert.Equal(0, SaveManager.lastLevelReached);
        Assert.Equal(new[] { "Level2 is locked" }, Play("press Level2"));
    }

    [Fact]
    public void RotateShiftsRightOnACopy()
    {
        var original = new[] { Side.Grass, Side.Wall, Side.Dirt, Side.Sand };
        var tile = new TileDefinition { transitionType = original };
        // One step right moves each side to the next index and wraps the last side to the front:
        // Grass, Wall, Dirt, Sand becomes Sand, Grass, Wall, Dirt.
        tile.Rotate(1);
        Assert.Equal(new[] { Side.Sand, Side.Grass, Side.Wall, Side.Dirt }, tile.transitionType);
        // The original array is unchanged, so Rotate stores a new array rather than writing into
        // the one it was given.
        Assert.Equal(Side.Grass, original[0]);
    }

    [Fact]
    public void HandsOfMoreThanTenTilesTakeTwoRows()
    {
        Play("press Level1");
        var hand = GameManager.Instance.hand;
        // Fourteen copies of the level's first tile are more than ten, so the hand takes two rows
        // of ten and four.
        hand.level = new Level { tiles = Enumerable.Repeat(hand.level.tiles[0], 14).ToArray() };
        hand.InitializeHand();
        // The last fourteen children are the tiles that InitializeHand has just added.
        var placed = Enumerable.Range(hand.transform.childCount - 14, 14).Select(i => hand.transform.GetChild(i).localPosition).ToList();
        // The first row steps by -0.5 from 2.25 to 2.25 - 9 × 0.5 = -2.25, and the second row of
        // four runs from 0.75 to -0.75.
        Assert.Equal(new[] { 2.25f, -2.25f, 0.75f, -0.75f }, new[] { placed[0].x, placed[9].x, placed[10].x, placed[13].x });
        Assert.All(placed.Take(10), p => Assert.Equal(-0.25f, p.z));
        Assert.All(placed.Skip(10), p => Assert.Equal(0.25f, p.z));
    }

    [Fact]
    public void KeysCanOnlyBeSpentWhenHeld()
    {
        Play("press Level1");
        var game = GameManager.Instance;
        Assert.False(game.UseKey(Key.KeyType.Key));
        game.AddKey(Key.KeyType.Key);
        Assert.True(game.UseKey(Key.KeyType.Key));
        Assert.False(game.UseKey(Key.KeyType.Key));
        // A failed spend leaves the count at 0 rather than below it.
        Assert.Equal(0, game.keys[Key.KeyType.Key]);
    }
}
