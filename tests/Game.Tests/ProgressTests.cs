/*
 * Plays the first level through Play's scripted command strings and checks the overlay, the game
 * controller, saved PlayerPrefs and the achievement tracker against what the player should see.
 * Each test begins with Play.Start, loads a scene, then alternates Play.Do steps with assertions
 * on live objects, so the order of commands is the order of events in game time. Restarts with
 * keepPrefs carry PlayerPrefs across, which is how the save and achievement tests read data from
 * an earlier run. Most tests end by asserting that Engine.errors is empty, so an error logged at
 * any point fails them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Dialogue and titles, the HUD, pause and game over, the level end with its shop, saved progress and achievements.</summary>
public class ProgressTests
{
    /// <summary>
    /// These getters re-read GameController.Instance on every access, so they follow whichever
    /// controller exists after a reload or restart.
    /// </summary>
    static GameController Game { get { return GameController.Instance; } }
    static UIOverlay Overlay { get { return Game.uiOverlayReference; } }

    /// <summary>A part of the overlay's HUD, told apart from its twin by its height there (UIOverlay.Awake).</summary>
    static Transform Hud(string name, float y)
    {
        // Transform enumerates only its direct children, and only those with the name and a local
        // y within 0.5 of the given height match; First throws when nothing matches, so a missing
        // HUD part fails the test instead of returning null.
        return GameObject.Find("Parametrics/hudGroup").transform.Cast<Transform>().First(t => t.name == name && Mathf.Abs(t.localPosition.y - y) < 0.5f);
    }

    /// <summary>
    /// Counts matching log lines, not occurrences, so a line that holds the text twice still counts
    /// once.
    /// </summary>
    static int Count(string text) { return Engine.log.Count(l => l.Contains(text)); }

    [Fact]
    public void TheHudFollowsCashCrewHealthAndShields()
    {
        Play.Start();
        // Clicking the pod pays its value, which is the 100 read back from the cash text below;
        // the crew, health and shields are then forced, and two seconds let the HUD redraw.
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "call GameController GameController.UpdateAstronautCount 2",
            "set Tug DamageableBehavior.currentHealth 50", "set Tug DamageableBehavior.currentShields 25", "seconds 2");
        Assert.Equal("100", Hud("CashText_Prefab(Clone)", 95).GetComponent<TextMesh>().text);
        Assert.Equal("2", Hud("CashText_Prefab(Clone)", 87).GetComponent<TextMesh>().text);
        // The two bar scales, 4 and 2, are in the same ratio as the health of 50 and shields of 25
        // set above; the last argument is the number of decimal places compared.
        Assert.Equal(4, Hud("Bar_Prefab(Clone)", 96).localScale.x, 1);
        Assert.Equal(2, Hud("Bar_Prefab(Clone)", 87).localScale.x, 1);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EscapePausesAndResumesAtTheOldScaleAndThePausePanelGoesToTheMenu()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        // The scale is set to 0.5 before pausing, so the test can tell a restore of the old scale
        // from a plain reset to 1.
        Time.timeScale = 0.5f;
        Play.Do("key escape", "keyup escape", "seconds 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(UIOverlay.UIState.UI_PAUSE, Overlay.state);
        // A group whose local position is near the origin has slid into view; the pause panel must
        // have arrived there within the second.
        Assert.True(Overlay.pauseGroup.transform.localPosition.magnitude < 1);

        // A second escape resumes at once: no wait is needed before the scale reads 0.5 again.
        Play.Do("key escape", "keyup escape");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(UIOverlay.UIState.UI_HUD, Overlay.state);

        // Choosing the main menu from the pause panel loads the menu scene, and the old 0.5 scale
        // is restored there rather than left at 0.
        Play.Do("key escape", "keyup escape", "seconds 1", "clickon MainMenuButton", "frames 2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void NoHealthShowsGameOverThenReloadsTheLevelAfterThreeSeconds()
    {
        Play.Start();
        // One second after health is set to 0, the game-over state and panel must already be
        // showing.
        Play.Do("load Scene-01.01", "frames 2", "set Tug DamageableBehavior.currentHealth 0", "seconds 1");
        GameObject tug = GameObject.Find("Tug");
        Assert.Equal(UIOverlay.UIState.UI_GAMEOVER, Overlay.state);
        Assert.True(Overlay.gameOverGroup.transform.localPosition.magnitude < 1);

        // At 2.5 seconds after death the old tug still exists, and at 3.5 it is gone; this
        // brackets the three-second reload.
        Play.Do("seconds 1.5");
        // Unity's == reports a destroyed object as null while the C# reference stays, which is why
        // the same variable can show the reload.
        Assert.True(tug != null);
        Play.Do("seconds 1");
        Assert.True(tug == null);
        Assert.Equal("Scene-01.01", Application.loadedLevelName);
        Assert.Equal(UIOverlay.UIState.UI_HUD, Overlay.state);
        // The reloaded tug is back at 100 health, so the zero from before the reload was not kept.
        Assert.Equal(100, GameObject.Find("Tug").GetComponent<DamageableBehavior>().currentHealth);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TheEndZoneTalliesSellsAnUpgradeAndTheNextLevelGetsItAll()
    {
        Play.Start();
        // The pod pays 100 and then money is forced to 600 with two crew aboard, before the tug
        // holds up long enough to finish the level.
        Play.Do("load Scene-01.01", "frames 2", "clickon Pod", "call GameController GameController.UpdateAstronautCount 2",
            "set GameController GameController.money 600", "key up", "seconds 12", "keyup up");
        Assert.True(Play.Logged("Level Complete") && Play.Logged("money: 600") && Play.Logged("fame: 2"));
        Assert.Equal(UIOverlay.UIState.UI_CINEMA, Overlay.state);

        Play.Do("seconds 10");
        Assert.Equal(UIOverlay.UIState.UI_ENDLEVEL, Overlay.state);
        EndLevelPanel tally = Overlay.endLevelBackgroundPanel.GetComponent<EndLevelPanel>();
        // The tally shows 100 cash even though 600 was held, and 0 pods.
        Assert.Equal(100, tally.counterCash.Points);
        Assert.Equal(0, tally.counterPods.Points);

        Play.Do("clickon endLevelGroup/ContinueButton_Prefab(Clone)", "seconds 5");
        Assert.Equal(UIOverlay.UIState.UI_FAME, Overlay.state);
        Assert.Equal(2, Overlay.famePanel.GetComponent<FamePanel>().counterFame.Points);

        // Buying an upgrade in the shop and continuing saves the game state and loads the next
        // scene.
        Play.Do("clickon famePanelGroup/ContinueButton_Prefab(Clone)", "seconds 3", "clickon UpgradeButton_Prefab(Clone)",
            "clickon upgradeGroup/ContinueButton_Prefab(Clone)", "seconds 1");
        Assert.True(Play.Logged("Upgrade successful"));
        // The save is checked as raw JSON text in the gameState preference.
        Assert.Contains("\"playerWeapon\":1", PlayerPrefs.GetString("gameState"));
        Assert.Equal("Scene-01.02", Application.loadedLevelName);
        // Money goes from 600 to 100 across the shop and the level change; fame 2 and the one
        // towed pod carry over as well.
        Assert.Equal(100, Game.money);
        Assert.Equal(2, Game.fame);
        Assert.Equal(1, Game.totalPodsAdded);
        GameObject tug = GameObject.Find("Tug");
        Assert.Equal(1, tug.GetComponent<PlayerWeaponUpgrade>().upgradeLevel);
        // Weapon upgrade level 1 shows up on the new tug's machine gun as the DoubleBullet ammo.
        Assert.Equal("DoubleBullet", tug.GetComponentInChildren<MachineGun>().ammo.name);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AchievementsAreAnnouncedOnceStoredShownAndNotAgainAfterARestart()
    {
        Play.Start();
        int heard = 0;
        Play.Do("load Scene-01.01", "frames 2");
        // The listener is added before the pods change, so it is in place when the achievement
        // fires.
        AchievementTracker.Instance.AddListener("T002", (key, description) => heard++);
        // Five pods at once earn two achievements, and each must be logged exactly once.
        Play.Do("call GameController GameController.UpdatePodCount 5", "seconds 2");
        Assert.Equal(1, Count("Achievement Added: The Little Tug That Could"));
        Assert.Equal(1, Count("Achievement Added: Big Rig"));
        // Only the T002 listener is registered, so the second achievement does not reach it and
        // heard stays at 1.
        Assert.Equal(1, heard);
        Assert.Contains("\"T002\":\"The Little Tug That Could\"", PlayerPrefs.GetString("achievements"));
        // Both titles take their turn on the overlay: each reaches its hold.
        Play.Do("seconds 12");
        // One ticker message per title shows that both were shown one after the other, and the
        // empty list shows that both then left.
        Assert.Equal(2, Count("Set ticker to"));
        Assert.Empty(Overlay.titleTextItems);

        // The restart keeps PlayerPrefs, so the stored achievements are known again and reaching
        // five pods announces nothing.
        Play.Start(keepPrefs: true);
        Play.Do("load Scene-01.01", "frames 2", "call GameController GameController.UpdatePodCount 5", "seconds 2");
        // Joining the matching lines makes a failure print each unexpected announcement rather
        // than only a count.
        Assert.Equal("", string.Join("|", Engine.log.Where(l => l.Contains("Achievement Added"))));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnActivatedDialogueSlidesInTypesAndLeavesOrOnlySpeaks()
    {
        Play.Start();
        // The dialog is spawned under the name Intro, which is also the name its voice clip must
        // have below.
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Gibbs/DialogGibb Intro 0 0 50", "frames 1",
            "call DialogGibb DialogGibb.Activate", "seconds 2");
        GameObject panel = GameObject.Find("CharacterText_Prefab(Clone)");
        // After two seconds the panel has slid in to a local y of about -94, give or take 2.
        Assert.True(Mathf.Abs(panel.transform.localPosition.y + 94) < 2);
        // The shown text must match the full characterText, so typing has finished within the two
        // seconds.
        Assert.Equal(panel.GetComponent<CharacterText>().characterText, panel.transform.Find("Text").GetComponent<TextMesh>().text);
        Assert.Equal("Intro", panel.audio.clip.name);
        Play.Do("seconds 6");
        // Six seconds later the panel has destroyed itself and compares equal to null.
        Assert.True(panel == null);

        // With showText at 0 the next dialogue only speaks: its panel plays audio but stays at
        // -200 with no text.
        PlayerPrefs.SetInt("showText", 0);
        Play.Do("spawn Prefabs/Gibbs/DialogGibb Intro2 0 0 50", "frames 1", "call Intro2/DialogGibb DialogGibb.Activate", "frames 2");
        panel = GameObject.Find("CharacterText_Prefab(Clone)");
        Assert.True(panel.audio.isPlaying);
        Assert.Equal(-200, panel.transform.localPosition.y, 0);
        Assert.Equal("", panel.transform.Find("Text").GetComponent<TextMesh>().text);
        Play.Do("seconds 2");
        Assert.True(panel == null);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RulesFireAtTheirThresholdAndAListenerOnlyOnce()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        AchievementTracker tracker = AchievementTracker.Instance;
        int heard = 0;
        // AddListener returns true for the first listener on a key and false for any later one,
        // which is never called; heard ending at 1, not 11, proves it.
        Assert.True(tracker.AddListener("T003", (key, description) => heard++));
        Assert.False(tracker.AddListener("T003", (key, description) => heard += 10));
        // Nine pods do not earn T003; the next call, with one more, does.
        Play.Do("call GameController GameController.UpdatePodCount 9", "seconds 1");
        Assert.False(tracker.achievements.ContainsKey("T003"));
        Play.Do("call GameController GameController.UpdatePodCount 1", "seconds 1");
        Assert.True(tracker.achievements.ContainsKey("T003"));
        // Adding an achievement already held returns false and does not call the listener again.
        Assert.False(tracker.Add("T003", "King of the Road"));
        Assert.Equal(1, heard);
    }

    [Fact]
    public void TheCoinTotalComesBackFromTheSaveAndEachLevelCountsItsOwnCoins()
    {
        Play.Start();
        // 400 coins are saved; the restart that keeps PlayerPrefs reads them back into the total,
        // while the count for this level starts at 0.
        Play.Do("load Scene-01.01", "frames 2", "call GameController GameController.UpdateCoins 400", "call GameController GameController.Save");
        Play.Start(keepPrefs: true);
        Play.Do("load Scene-01.01", "frames 2");
        Assert.Equal(400, Game.totalCoinsAdded);
        Assert.Equal(0, Game.coinsAdded);
        Assert.Equal(2, Game.LastSceneIndex);
        // The level's own count goes to 100 and then 500, while the total with the restored 400
        // goes to 500 and then 900; Nest Egg appears only after the second call.
        Play.Do("call GameController GameController.UpdateCoins 100", "seconds 1");
        Assert.False(Play.Logged("Achievement Added: Nest Egg"));
        Play.Do("call GameController GameController.UpdateCoins 400", "seconds 1");
        Assert.True(Play.Logged("Achievement Added: Nest Egg"));

        // Deleting the save sets LastSceneIndex to -1 at once, and the next start logs that no
        // state exists and begins the coin total at 0.
        Play.Do("call GameController GameController.DeleteSavedGame");
        Assert.Equal(-1, Game.LastSceneIndex);
        Play.Start(keepPrefs: true);
        Play.Do("load Scene-01.01", "frames 2");
        Assert.True(Play.Logged("No game state present"));
        Assert.Equal(0, Game.totalCoinsAdded);
    }

    [Fact]
    public void ATrackerPlacedInTheSceneIsTheOneEveryoneUses()
    {
        Play.Start();
        Play.ToMenu();
        // Adding the tracker to a menu object makes that component the shared instance, and no
        // separate AchievementTracker object is created.
        Play.Do("add MenuItems AchievementTracker");
        AchievementTracker placed = GameObject.Find("MenuItems").GetComponent<AchievementTracker>();
        Assert.Same(placed, AchievementTracker.Instance);
        Assert.Null(GameObject.Find("AchievementTracker"));
    }

    [Fact]
    public void ATitleWithNoHoldStillLeavesTheOverlay()
    {
        Play.Start();
        // A title with a duration of 0 and a speed of 2 is built entirely from set commands before
        // it is activated.
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Gibbs/DialogGibb Sector 0 0 50", "set Sector/DialogGibb DialogGibb.dialogType \"TITLETEXT\"",
            "set Sector/DialogGibb DialogGibb.dialog \"Sector Clear\"", "set Sector/DialogGibb DialogGibb.duration 0", "set Sector/DialogGibb DialogGibb.titleSpeed 2", "frames 1",
            "call Sector/DialogGibb DialogGibb.Activate", "seconds 5");
        // Five seconds later the title list is empty, so a zero hold still lets the title leave.
        Assert.Empty(Overlay.titleTextItems);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnOxygenMeterWaitsForTheOverlayCamera()
    {
        Play.Start();
        Play.ToMenu();
        // On the menu scene the meter is spawned, and its current value is set to 0 two frames
        // later; within two more frames the object named Meter no longer exists, and no error is
        // logged.
        Play.Do("spawn Prefabs/OxygenMeter_Prefab Meter", "frames 2", "set Meter MeterBehavior.meterCurrent 0", "frames 2");
        Assert.Null(GameObject.Find("Meter"));
        Assert.Empty(Engine.errors);
    }
}
