/*
 * Drives the mailing-list sign-up form, per-frame screenshot capture, link components, the GUI
 * showcase screens, the event hub and several effect prefabs. Every test begins with Play.Start
 * and then sends host command strings through Play.Do. The sign-up tests share a subscriber store
 * file in the temp folder, which FreshSubscribers deletes first so that an address saved by one
 * test cannot trigger "already registered" in another. The effect tests load the first level,
 * spawn a prefab under a chosen name, set its fields with "set" commands and read its material
 * through Look. Assertions check what the GUI drew, the engine log, the loaded level and
 * Engine.errors.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The mailing-list sign-up, frame capture, links, the GUI showcase and the event hub.</summary>
public class ExtrasTests
{
    /// <summary>
    /// Points the subscriber store at one fixed temp file and deletes it. File.Delete does nothing
    /// when the file does not exist, so a first run needs no setup.
    /// </summary>
    static void FreshSubscribers()
    {
        MailChimpCore.storePath = Path.Combine(Path.GetTempPath(), "game-tests-subscribers.json");
        File.Delete(MailChimpCore.storePath);
    }

    /// <summary>
    /// Loads the form scene and waits one frame so it can lay out. It then fills the three fields,
    /// presses Sign Up! and runs one more frame, so the reply label is in GUI.drawn before the
    /// caller checks it.
    /// </summary>
    static void SignUp(string first, string last, string email)
    {
        Play.Do("load MailChimpTest", "frames 1", "type First Name = " + first, "type Last Name = " + last, "type Email " + email,
            "press Sign Up!", "frames 1");
    }

    /// <summary>
    /// Matches entries such as "Label: text" by prefix, so a caller can pass only the start of a
    /// long message.
    /// </summary>
    static bool Shows(string text) { return GUI.drawn.Any(d => d.StartsWith("Label: " + text)); }

    [Fact]
    public void SignUpThanksAndGoesToTheMenuAndCancelGoesThereToo()
    {
        FreshSubscribers();
        Play.Start();
        SignUp("Ann", "Lee", "ann@example.com");
        // After 3.5 seconds the thanks screen hands over to the main menu.
        Assert.True(Shows("You are awesome"));
        Play.Do("seconds 3.5");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        // Cancel on a freshly loaded form also reaches the menu. The empty Engine.errors check
        // covers both paths.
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
        // After the same 3.5 seconds, an address with no '@' is rejected too. Unlike a success,
        // the rejection leaves the form scene loaded.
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
        // The second sign-up is checked against the store the first one wrote, and that store
        // started empty. This reply also keeps the form open after 3.5 seconds.
        SignUp("Ann", "Lee", "ann@example.com");
        Assert.True(Shows("According to our records, you're already registered"));
        Play.Do("seconds 3.5");
        Assert.Equal("MailChimpTest", Application.loadedLevelName);
    }

    [Fact]
    public void VideoCaptureWritesAFrameEachFrameAfterClearingOldOnes()
    {
        // Frames are written to video_frames relative to the current directory, so the test runs
        // in its own temp folder. The stale old.png seeded there must be gone when capture starts.
        string was = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "game-tests-capture");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(Path.Combine(dir, "video_frames"));
        File.WriteAllText(Path.Combine(dir, "video_frames", "old.png"), "");
        // The current directory is shared by the whole process. The finally block puts it back
        // even when an assert throws.
        Directory.SetCurrentDirectory(dir);
        try
        {
            Play.Start();
            Play.Do("add SplashScreen VideoCapture", "set SplashScreen VideoCapture.captureFrames true", "frames 3");
            string[] frames = Directory.GetFiles("video_frames").Select(Path.GetFileName).OrderBy(f => f).ToArray();
            // Three frames give exactly three five-digit files numbered from 00001. The sorted
            // list also proves that old.png was cleared.
            Assert.Equal(new[] { "00001.png", "00002.png", "00003.png" }, frames);
        }
        finally { Directory.SetCurrentDirectory(was); }
    }

    [Fact]
    public void ClickingALinkOrTouchingALinkObjectOpensTheAddress()
    {
        Play.Start();
        // Each link component gets a BoxCollider beside it. The opened address is read back from
        // the "OpenURL:" log line, not from a browser.
        Play.Do("load EndGameCredits", "add EndGame BoxCollider", "add EndGame LinkText",
            "set EndGame LinkText.url \"http://example.com/text\"", "frames 1", "clickon EndGame");
        Assert.True(Play.Logged("OpenURL: http://example.com/text"));

        Play.Do("add Credits BoxCollider", "add Credits LinkObject", "set Credits LinkObject.url \"http://example.com/object\"",
            "set Credits LinkObject.triggerTag \"Player\"", "frames 1");
        // Unity reports trigger contacts only when one of the colliders has a Rigidbody. Gravity
        // is off so the tagged Player object stays put for the two frames.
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
        // Pressing Checkbox leaves it false, so on this page it starts out true.
        Play.Do("press Next", "frames 1", "press Checkbox", "type SliderLabel hello", "frames 1");
        Assert.Contains("Label: Buttons", GUI.drawn);
        Assert.False(g.checkbox);
        Assert.Equal("hello", g.myString);
        // Slider indexes follow draw order on the page: 0 is the on/off slider and 3 is the music
        // slider.
        Play.Do("press Next", "slider 0 0", "slider 3 0.9", "frames 1");
        Assert.Equal(0f, g.onOffSlider);
        Assert.Equal(0.9f, g.musicSlider, 3);
        // The test is on page 2, so five more Next presses reach screen 7 (2 + 5).
        Play.Do("press Next", "press Next", "press Next", "press Next", "press Next", "frames 1", "press StoreSite.example");
        Assert.Equal(7, g.currentScreen);
        Assert.True(Play.Logged("OpenURL: http://storesite.example"));

        // The vertical slider is drawn last, so its index is the drawn-slider count minus one. For
        // example, with four sliders drawn the command is "slider 3 7.5".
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
        // No frames run between raising the events and the asserts. This shows that both handlers
        // are called during Broadcast and OnGearDidChange, with the sender and the gear of 3
        // passed through unchanged.
        FMController.Instance.Alerted += s => alerted = s;
        FMController.Instance.GearDidChange += (s, g) => gear = g;
        FMController.Instance.Broadcast(FMController.Events.OnAlert, sender);
        FMController.Instance.OnGearDidChange(sender, 3);
        Assert.Same(sender, alerted);
        Assert.Equal(3, gear);
    }
    /// <summary>
    /// Finds a child by a "Parent/Child" path and returns the material of its MeshRenderer.
    /// </summary>
    static Material Look(string part) { return GameObject.Find(part).GetComponent<MeshRenderer>().material; }

    [Fact]
    public void BurnedOutLampsAndGlowsGoDark()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Effects/AnimateEmissiveColorAlpha Lamp 0 0 40",
            "spawn Prefabs/Effects/AnimateTintColorAlpha Glow 0 0 50");
        // Setting the emission to white gives it a known lit start. One second later, both the
        // lamp's emission and the glow's alpha must still be above zero.
        Look("Lamp/Window").SetColor("_Emission", Color.white);
        Play.Do("seconds 1");
        Assert.NotEqual(Color.black, Look("Lamp/Window").GetColor("_Emission"));
        Assert.NotEqual(0f, Look("Glow/Glow").GetColor("_TintColor").a);
        Play.Do("call Lamp AnimateEmissiveColorAlpha.Burnout", "call Glow AnimateTintColorAlpha.Burnout", "seconds 2");
        // Two seconds after Burnout, the emission equals Color.clear, so its alpha is zero too,
        // not just its colour channels.
        Assert.Equal(Color.clear, Look("Lamp/Window").GetColor("_Emission"));
        Assert.Equal(0f, Look("Glow/Glow").GetColor("_TintColor").a);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ARotationOffsetWithoutLoopSettlesOnItsLastStop()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Effects/AnimateRotationOffset Wobble 0 0 40",
            "set Wobble AnimateRotationOffset.offset [0, 0, 30]", "set Wobble AnimateRotationOffset.numberOfStops 6",
            "set Wobble AnimateRotationOffset.loop false", "frames 1");
        AnimateRotationOffset wobble = GameObject.Find("Wobble").GetComponent<AnimateRotationOffset>();
        // With an offset of z 30, at least one stop has a negative z, so the stops swing to both
        // sides.
        Assert.Contains(wobble.rotations, r => r.z < 0);
        Play.Do("seconds 5");
        // With loop off, after five seconds the local rotation is within 5 degrees of
        // rotations[5], the last of the six stops.
        Assert.True(Quaternion.Angle(wobble.transform.localRotation, Quaternion.Euler(wobble.rotations[5])) < 5f);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ACameraSwoopOverFourPointsRunsSmoothlyToTheLast()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2");
        // The points sit at x 0, 30, 60 and 90, all at height 60.
        for (int i = 0; i < 4; i++) new GameObject("SwoopPoint" + i).transform.position = new Vector3(30 * i, 60, -30);
        Play.Do("spawn Prefabs/Gibbs/CameraAnimation Swoop 0 0 0",
            "set Swoop CameraAnimation.camPoints [\"@SwoopPoint0\", \"@SwoopPoint1\", \"@SwoopPoint2\", \"@SwoopPoint3\"]");
        float last = Camera.main.transform.position.x, jump = 0;
        for (int f = 0; f < 75; f++)
        {
            Play.Do("frames 1");
            float x = Camera.main.transform.position.x;
            // Frames 0 to 2 are left out of jump. From frame 3 on, jump holds the largest
            // one-frame change in the camera's x.
            if (f > 2) jump = Mathf.Max(jump, Mathf.Abs(x - last));
            last = x;
        }
        Assert.True(jump < 5f, "jump " + jump);
        // Ending above 88 puts the camera within 2 units of the last point at x 90.
        Assert.True(last > 88f, "end " + last);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ASixteenFrameSpriteSheetShowsAQuarterCellPerFrame()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Effects/AnimateSpriteFrames Sheet 0 0 40",
            "set Sheet AnimateSpriteFrames.frames 16", "frames 1");
        // Sixteen frames form a 4 by 4 grid, so each cell covers a quarter of the texture on each
        // axis.
        Assert.Equal(new Vector2(0.25f, 0.25f), Look("Sheet/Sprite").mainTextureScale);
        var offsets = new System.Collections.Generic.HashSet<Vector2>();
        for (int f = 0; f < 60; f++)
        {
            Play.Do("frames 1");
            offsets.Add(Look("Sheet/Sprite").mainTextureOffset);
        }
        // Across 60 frames the set must collect all 16 cells. Every offset is at most 0.75, which
        // is 3 × 0.25, the corner of the last row and column.
        Assert.Equal(16, offsets.Count);
        Assert.All(offsets, o => Assert.True(o.x <= 0.75f && o.y <= 0.75f));
    }

    [Fact]
    public void AStrobeWithItsMeshNameLeftEmptyFlashesItsFirstRenderer()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Effects/StrobingColor Strobe 0 0 40",
            "set Strobe StrobingColor.meshName \"\"", "seconds 2");
        // With meshName empty, the strobe still acts on its first renderer. Two seconds in, that
        // renderer's tint has moved off white.
        Assert.NotEqual(Color.white, Look("Strobe/Lamp").GetColor("_TintColor"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TwinkDotsSwingBetweenTheirTwoColours()
    {
        Play.Start();
        Play.Do("load Scene-01.01", "frames 2", "spawn Prefabs/Effects/Twink Twink 0 0 40",
            "set Twink Twink.colorA [1, 0.9, 0.2, 1]", "set Twink Twink.colorB [0.1, 0.2, 0.6, 1]");
        Color a = new Color(1, 0.9f, 0.2f, 1), b = new Color(0.1f, 0.2f, 0.6f, 1);
        // Both values start at 9, above any possible channel distance. Each frame keeps the
        // smallest per-colour maximum channel gap, so ending below 0.2 means the dot came close to
        // both colours within 90 frames.
        float nearA = 9, nearB = 9;
        for (int f = 0; f < 90; f++)
        {
            Play.Do("frames 1");
            Color c = Look("Twink/Dot_1").GetColor("_TintColor");
            nearA = Mathf.Min(nearA, Mathf.Max(Mathf.Abs(c.r - a.r), Mathf.Abs(c.g - a.g), Mathf.Abs(c.b - a.b)));
            nearB = Mathf.Min(nearB, Mathf.Max(Mathf.Abs(c.r - b.r), Mathf.Abs(c.g - b.g), Mathf.Abs(c.b - b.b)));
        }
        Assert.True(nearA < 0.2f && nearB < 0.2f, "A " + nearA + " B " + nearB);
        Assert.Empty(Engine.errors);
    }
}
