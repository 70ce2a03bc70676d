using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The mailing-list sign-up, frame capture, links, the GUI showcase and the event hub.</summary>
public class ExtrasTests
{
    static void FreshSubscribers()
    {
        MailChimpCore.storePath = Path.Combine(Path.GetTempPath(), "game-tests-subscribers.json");
        File.Delete(MailChimpCore.storePath);
    }

    static void SignUp(string first, string last, string email)
    {
        Play.Do("load MailChimpTest", "frames 1", "type First Name = " + first, "type Last Name = " + last, "type Email " + email,
            "press Sign Up!", "frames 1");
    }

    static bool Shows(string text) { return GUI.drawn.Any(d => d.StartsWith("Label: " + text)); }

    [Fact]
    public void SignUpThanksAndGoesToTheMenuAndCancelGoesThereToo()
    {
        FreshSubscribers();
        Play.Start();
        SignUp("Ann", "Lee", "ann@example.com");
        Assert.True(Shows("You are awesome"));
        Play.Do("seconds 3.5");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        Play.Do("load MailChimpTest", "frames 1", "press Cancel", "frames 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SignUpWithoutAValidEmailAsksToFillTheForm()
    {
        FreshSubscribers();
        Play.Start();
        SignUp("Ann", "Lee", "");
        Assert.True(Shows("There seems to be a problem with some of the values you entered"));
        Play.Do("seconds 3.5", "type Email ann.example.com", "press Sign Up!", "frames 1");
        Assert.True(Shows("There seems to be a problem"));
        Assert.Equal("MailChimpTest", Application.loadedLevelName);
    }

    [Fact]
    public void TheSameEmailTwiceIsAlreadyRegistered()
    {
        FreshSubscribers();
        Play.Start();
        SignUp("Ann", "Lee", "ann@example.com");
        Play.Do("seconds 3.5");
        SignUp("Ann", "Lee", "ann@example.com");
        Assert.True(Shows("According to our records, you're already registered"));
        Play.Do("seconds 3.5");
        Assert.Equal("MailChimpTest", Application.loadedLevelName);
    }

    [Fact]
    public void VideoCaptureWritesAFrameEachFrameAfterClearingOldOnes()
    {
        string was = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "game-tests-capture");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(Path.Combine(dir, "video_frames"));
        File.WriteAllText(Path.Combine(dir, "video_frames", "old.png"), "");
        Directory.SetCurrentDirectory(dir);
        try
        {
            Play.Start();
            Play.Do("add SplashScreen VideoCapture", "set SplashScreen VideoCapture.captureFrames true", "frames 3");
            string[] frames = Directory.GetFiles("video_frames").Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "00001.png", "00002.png", "00003.png" }, frames);
        }
        finally { Directory.SetCurrentDirectory(was); }
    }

    [Fact]
    public void ClickingALinkOrTouchingALinkObjectOpensTheAddress()
    {
        Play.Start();
        Play.Do("load EndGameCredits", "add EndGame BoxCollider", "add EndGame LinkText",
            "set EndGame LinkText.url \"http://example.com/text\"", "frames 1", "clickon EndGame");
        Assert.True(Play.Logged("OpenURL: http://example.com/text"));

        Play.Do("add Credits BoxCollider", "add Credits LinkObject", "set Credits LinkObject.url \"http://example.com/object\"",
            "set Credits LinkObject.triggerTag \"Player\"", "frames 1");
        GameObject tug = new GameObject("Tug");
        tug.tag = "Player";
        tug.AddComponent<SphereCollider>();
        tug.AddComponent<Rigidbody>().useGravity = false;
        Play.Do("frames 2");
        Assert.True(Play.Logged("OpenURL: http://example.com/object"));
    }

    [Fact]
    public void TheGuiShowcasePagesAndControlsRespond()
    {
        Play.Start();
        Play.Do("load GUIFeatures", "frames 1");
        GameObject showcase = GameObject.Find("Showcase");
        GUIFeatures g = showcase.GetComponent<GUIFeatures>();
        Assert.Contains("Label: Logo", GUI.drawn);
        Assert.Contains("Texture: guiLogo", GUI.drawn);
        Play.Do("press Next", "frames 1", "press Checkbox", "type SliderLabel hello", "frames 1");
        Assert.Contains("Label: Buttons", GUI.drawn);
        Assert.False(g.checkbox);
        Assert.Equal("hello", g.myString);
        Play.Do("press Next", "slider 0 0", "slider 3 0.9", "frames 1");
        Assert.Equal(0f, g.onOffSlider);
        Assert.Equal(0.9f, g.musicSlider, 3);
        Play.Do("press Next", "press Next", "press Next", "press Next", "press Next", "frames 1", "press StoreSite.example");
        Assert.Equal(7, g.currentScreen);
        Assert.True(Play.Logged("OpenURL: http://storesite.example"));

        Play.Do("slider " + (GUI.drawn.Count(d => d.StartsWith("Slider")) - 1) + " 7.5", "frames 1");
        Assert.Equal(7.5f, showcase.GetComponent<VerticalSlider>().vSliderValue);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TheEventHubReachesItsListeners()
    {
        Play.Start();
        GameObject sender = new GameObject("Sender");
        GameObject alerted = null;
        int gear = 0;
        FMController.Instance.Alerted += s => alerted = s;
        FMController.Instance.GearDidChange += (s, g) => gear = g;
        FMController.Instance.Broadcast(FMController.Events.OnAlert, sender);
        FMController.Instance.OnGearDidChange(sender, 3);
        Assert.Same(sender, alerted);
        Assert.Equal(3, gear);
    }
}
