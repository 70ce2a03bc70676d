/*
 * Runs the splash, main-menu and options flows through host commands.
 * OptionsAreSavedAndReadBackAfterARestart restarts with keepPrefs so the prefs file survives,
 * proving that the saved volume and toggles are read back on load. Other tests check that BACK
 * leads to the main panel, that credits return after their length and that QUIT sets Engine.quit.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashLeadsToTheMainMenuAndLogsTheStart()
    {
        Play.Start();
        Assert.Equal("Splash", Application.loadedLevelName);
        Play.ToMenu();
        Assert.True(Play.Logged("Game Started"));
        Play.Do("seconds 5");
        // Five seconds after the menu loads, MenuItems has settled within 0.1 of (0, 0, 10).
        Assert.True((GameObject.Find("MenuItems").transform.localPosition - new Vector3(0, 0, 10)).magnitude < 0.1f);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void OptionsAreSavedAndReadBackAfterARestart()
    {
        Play.Start();
        Play.ToMenu();
        Play.Do("clickon OPTIONS", "seconds 4");
        Assert.Contains("Toggle: Show Subtitles = True", GUI.drawn);
        // Slider 0 is the master volume. Each toggle press flips one option, so subtitles go from
        // True to False.
        Play.Do("slider 0 0.8", "press Show Subtitles", "press Play Text Audio", "frames 1");
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("MasterVolume", 0), 3);
        // The default of 1 makes a missing key fail the check. Only a saved 0 passes.
        Assert.Equal(0, PlayerPrefs.GetInt("showText", 1));

        // With keepPrefs true, the prefs file is kept, so the new run loads the values saved
        // above.
        Play.Start(keepPrefs: true);
        Play.ToMenu();
        Assert.Equal(0.8f, AudioUtilities.Instance.masterVolume, 3);
        Assert.False(AudioUtilities.Instance.playCharacterText);
        Play.Do("clickon OPTIONS", "seconds 4");
        Assert.Contains("Toggle: Show Subtitles = False", GUI.drawn);
        // A volume of 0.8 is shown in tenths as 8 out of 10.
        Assert.Contains("Label: (8 / 10)", GUI.drawn);
    }

    [Fact]
    public void BackLeadsFromTheOptionsAndTheLevelMapToTheMainPanel()
    {
        Play.Start();
        Play.ToMenu();
        Play.Do("seconds 4", "clickon OPTIONS", "seconds 3", "clickon BACK", "seconds 3");
        Assert.True((GameObject.Find("MenuItems").transform.localPosition - new Vector3(0, 0, 10)).magnitude < 0.1f);
        Assert.DoesNotContain("Toggle: Show Subtitles = True", GUI.drawn);
        // Going START, BACK, START must leave START as the reached destination.
        Play.Do("clickon START", "seconds 3", "clickon BACK", "seconds 3", "clickon START", "seconds 3");
        Assert.Equal(MainMenuController.ButtonDestination.START, Camera.main.GetComponent<MainMenuController>().achievedDestination);
    }

    [Fact]
    public void CreditsReturnToTheMenuAndQuitEndsTheProgram()
    {
        Play.Start();
        Play.ToMenu();
        Play.Do("clickon CREDITS", "frames 2");
        Assert.Equal("EndGameCredits", Application.loadedLevelName);
        // One second is added to the credits length so the return to the menu has happened.
        Play.Do("seconds " + (Scenes.CreditsSeconds + 1));
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Play.Do("seconds 4", "clickon QUIT", "frames 1");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SignUpOpensTheMailingListForm()
    {
        Play.Start();
        Play.ToMenu();
        Play.Do("clickon SIGNUP", "frames 2");
        Assert.Equal("MailChimpTest", Application.loadedLevelName);
    }
}
