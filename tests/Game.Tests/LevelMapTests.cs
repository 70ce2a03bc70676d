/*
 * Drives the level-selection map, which OpenMap reaches from the main menu's START button after
 * the splash. The tests also check the INI parser directly. Nodes finds spawned map nodes by their
 * "(Clone)" names. Together the tests check how many stages are shown, which are locked, how the
 * dragged strip springs back and how parsed values fall back to defaults.
 */
using System.Linq;
using AlneRio.INI;
using UnityEngine;
using Xunit;

public class LevelMapTests
{
    static GameObject[] Nodes(string prefab)
    {
        return Engine.Objects.Where(g => g.name == prefab + "(Clone)").ToArray();
    }

    static void OpenMap()
    {
        Play.ToMenu();
        Play.Do("clickon START", "seconds 4");
    }

    [Fact]
    public void AStageOfTheMapLoadsItsLevel()
    {
        Play.Start();
        OpenMap();
        // There is one primary node for each distinct 8-character level-id prefix, so ids such as
        // "Scene-01.01" and "Scene-01.02" share one node.
        Assert.Equal(Scenes.Levels().Select(id => id.Substring(0, 8)).Distinct().Count(), Nodes("LevelSelPrimary").Length);
        Play.Do("clickon LevelSelPrimary(Clone)", "seconds 3", "clickon LevelSelSecondary(Clone)", "seconds 4");
        // The screen fades out while the load waits.
        Assert.True(Camera.main.GetComponent<Vignetting>().intensity > 300);
        Play.Do("seconds 2");
        Assert.Equal("Scene-01.01", Application.loadedLevelName);
        Play.Do("frames 2");
        // The level float is 1 divided by the number of levels. With 8 levels it would log 0.125.
        Assert.True(Play.Logged("Current Level Float: " + 1f / Scenes.Levels().Count));
    }

    [Fact]
    public void TheStageAfterTheLastReachedIsShownAndLaterOnesAreLocked()
    {
        Play.Start();
        // The save is written after Play.Start, which clears the prefs, and before the map opens
        // to read it.
        PlayerPrefs.SetString("gameState", "{\"currentScene\": 2}");
        OpenMap();
        int[] shown = Nodes("LevelSelSecondary").Select(n => n.GetComponent<LevelSelSecondary>().sceneIndex).OrderBy(i => i).ToArray();
        Assert.Equal(new[] { 2, 3, 5, 7 }, shown);

        LevelSelSecondary locked = Nodes("LevelSelSecondary")[0].GetComponent<LevelSelSecondary>();
        locked.sceneIndex = 5;
        locked.initialScene = false;
        // The click is simulated by pointing the cursor at the node and setting ClickState to UP
        // directly. The node was first turned into a locked, non-initial stage with index 5.
        InputController.Instance.CursorObject = locked.gameObject;
        InputController.Instance.ClickState = InputController.ClickStates.UP;
        Assert.True(Play.Logged("You do not have access to the specified scene: 5"));
    }

    [Fact]
    public void TheStripDraggedPastTheLeftEdgeComesBackAfterRelease()
    {
        Play.Start();
        OpenMap();
        // The mouse is pressed at x 400, dragged to x 100 and held for 30 frames, which pulls the
        // strip past screenLeft. Releasing it and waiting 3 seconds brings it back.
        Play.Do("mouse 400 207", "key mouse 0", "mouse 100 207", "frames 30");
        Transform strip = GameObject.Find("LevelSelectionMenuItems").transform;
        LevelSelectionDrag drag = GameObject.Find("LevelsItems").GetComponent<LevelSelectionDrag>();
        Assert.True(strip.localPosition.x < drag.screenLeft.x);
        Play.Do("keyup mouse 0", "seconds 3");
        Assert.True(strip.localPosition.x > drag.screenLeft.x);
    }

    [Fact]
    public void ParseFileReadsSectionsAndKeysAndSkipsBlankAndCommentLines()
    {
        INIContent ini = INIFile.ParseFile(new[] { "; comment", "top=1", "", "[Scene-01.01]", "# note", " name = Asteroid Field ", "sceneIndex=2", "flag=True" });
        Assert.Equal("1", ini.GetString("top"));
        Assert.Equal("Asteroid Field", ini.GetString("name", "Scene-01.01"));
        Assert.Equal(2, ini.GetInt("sceneIndex", "Scene-01.01"));
        Assert.True(ini.GetBool("flag", "Scene-01.01"));
        // The four elements are top, name, sceneIndex and flag. Lines starting with ';' or '#' and
        // the blank line are skipped, values are trimmed of spaces, and top is read without a
        // section.
        Assert.Equal(4, ini.elements.Count);

        // A value that does not parse gives the caller's default.
        ini = INIFile.ParseFile(new[] { "[Scene-01.01]", "scale=half", "sceneIndex=1.5", "initialScene=yes" });
        Assert.Equal(2.5f, ini.GetFloat("scale", "Scene-01.01", 2.5f));
        Assert.Equal(-1, ini.GetInt("sceneIndex", "Scene-01.01", -1));
        Assert.True(ini.GetBool("initialScene", "Scene-01.01", true));
    }
}
