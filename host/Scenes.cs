/*
 * Builds every scene in code. Register maps each scene name to a builder method: Splash and
 * MainMenu come first, then every section of Conf/levels_game in sceneIndex order, all sharing the
 * Level builder, then the credits and the two test scenes. Builders create objects through Obj and
 * set the fields their scripts read. MainMenu, Level and Showcase keep a root inactive while
 * wiring it, so those scripts wake only once the fields and children exist. Timed scene changes
 * use AnimationEvent, which calls a named method through Engine.Send once its delay has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlneRio.INI;
using UnityEngine;

/// <summary>
/// The scenes of the build, each made in a few lines with just the objects and components that its
/// scripts look up (the engine's scene files are not rebuilt).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The number of seconds before the splash calls LoadNextScene and before the credits call
    /// EndGameYo.
    /// </summary>
    public const float SplashSeconds = 3, CreditsSeconds = 20;

    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("MainMenu", MainMenu);
        // Every level uses the same builder. The builder tells levels apart only by the loaded
        // index when it picks the end zone's next level.
        foreach (string level in Levels()) Engine.RegisterScene(level, Level);
        Engine.RegisterScene("EndGameCredits", Credits);
        Engine.RegisterScene("MailChimpTest", MailChimpTest);
        Engine.RegisterScene("GUIFeatures", Showcase);
    }

    /// <summary>The section ids of Conf/levels_game in the order of their sceneIndex (2, 3, ...).</summary>
    public static List<string> Levels()
    {
        // Splitting on '\n' and then trimming also strips a '\r' left by Windows line endings.
        string[] lines = ((TextAsset)Resources.Load("Conf/levels_game")).text.Split('\n').Select(l => l.Trim()).ToArray();
        INIContent ini = INIFile.ParseFile(lines);
        // Headers are read from the raw lines, and their brackets are trimmed off. Sections
        // without a sceneIndex read as 0 and sort first. OrderBy is stable, so sections with the
        // same index keep their file order.
        return lines.Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']'))
            .OrderBy(id => ini.GetInt("sceneIndex", id, 0)).ToList();
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to the parent. With
        // no parent it is a world position.
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = position;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject MainCamera(Vector3 position)
    {
        GameObject cam = Obj("Main Camera", null, position, typeof(Camera));
        // The MainCamera tag is what makes Camera.main return this camera.
        cam.tag = "MainCamera";
        return cam;
    }

    static void Splash()
    {
        MainCamera(Vector3.zero);
        GameObject splash = Obj("SplashScreen", null, Vector3.zero, typeof(SplashScreenController));
        AnimationEvent.At(splash, SplashSeconds, splash.GetComponent<SplashScreenController>(), "LoadNextScene");
    }

    static void MainMenu()
    {
        GameObject cam = MainCamera(Vector3.zero);
        // The camera stays inactive until the end of this method, so MainMenuController and
        // Vignetting wake only after the In and Out positions and the panels are set.
        cam.SetActive(false);
        cam.AddComponent<Vignetting>();
        MainMenuController menu = cam.AddComponent<MainMenuController>();
        // Each panel has an In position in front of the camera and an Out position off screen: the
        // main items go left, options right, credits up and levels down. Only the main items start
        // at In.
        menu.menuItemsIn = new Vector3(0, 0, 10); menu.menuItemsOut = new Vector3(-30, 0, 10);
        menu.optionsItemsIn = new Vector3(-4, 0, 10); menu.optionsItemsOut = new Vector3(30, 0, 10);
        menu.creditsItemsIn = new Vector3(0, 0, 10); menu.creditsItemsOut = new Vector3(0, 30, 10);
        menu.levelsItemsIn = new Vector3(0, 0, 10); menu.levelsItemsOut = new Vector3(0, -30, 10);
        Transform items = Obj("MenuItems", cam.transform, menu.menuItemsIn).transform;
        MenuButton("BACK", Obj("OptionsItems", cam.transform, menu.optionsItemsOut).transform, new Vector3(0, -3, 0), MainMenuController.ButtonDestination.MAIN);
        Obj("CreditsItems", cam.transform, menu.creditsItemsOut);
        Transform levels = Obj("LevelsItems", cam.transform, menu.levelsItemsOut, typeof(LevelSelectionDrag)).transform;
        // The level strip sits inside the levels panel. Its collider is pushed one unit back along
        // z from the strip's centre.
        GameObject strip = Obj("LevelSelectionMenuItems", levels, new Vector3(-4, -4, 5), typeof(LineRenderer), typeof(BoxCollider));
        strip.GetComponent<BoxCollider>().center = new Vector3(0, 0, 1);
        strip.GetComponent<LineRenderer>().material = (Material)Resources.Load("Materials/MenuButton");
        // LevelSelectionManager reads the same levels file that Register uses.
        strip.AddComponent<LevelSelectionManager>().levelText = (TextAsset)Resources.Load("Conf/levels_game");
        MenuButton("BACK", levels, new Vector3(-5, 4, 0), MainMenuController.ButtonDestination.MAIN);
        var destinations = new[] { MainMenuController.ButtonDestination.START, MainMenuController.ButtonDestination.OPTIONS,
            MainMenuController.ButtonDestination.CREDITS, MainMenuController.ButtonDestination.SIGNUP, MainMenuController.ButtonDestination.QUIT };
        for (int i = 0; i < destinations.Length; i++)
            MenuButton(destinations[i].ToString(), items, new Vector3(0, 2 - i, 0), destinations[i]);
        cam.SetActive(true);
    }

    static void MenuButton(string name, Transform panel, Vector3 position, MainMenuController.ButtonDestination destination)
    {
        GameObject button = Obj(name, panel, position, typeof(BoxCollider), typeof(MeshRenderer));
        // The scale gives the button a 3 by 0.8 face.
        button.transform.localScale = new Vector3(3, 0.8f, 0.1f);
        button.GetComponent<MeshRenderer>().material = (Material)Resources.Load("Materials/MenuButton");
        // The hover and select sounds are child sources named "menu_hover" and "menu_select".
        Sound(button.transform, "sfx/ui/menu_hover");
        Sound(button.transform, "sfx/ui/menu_select");
        button.AddComponent<MainMenuScreenButton>().destination = destination;
    }

    /// <summary>A level: the camera, the player's tug with its train, loose pods, the overlay, the sound pools and an end zone.</summary>
    static void Level()
    {
        GameObject root = new GameObject("Level");
        // The root stays inactive while the level is built, so every script under it wakes
        // together when the root is activated below.
        root.SetActive(false);
        GameObject cam = MainCamera(new Vector3(0, 100, -5));
        cam.transform.parent = root.transform;
        // The camera sits 100 units up, pitched 90 degrees to look straight down on the play
        // plane.
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
        cam.AddComponent<TiltShift>();
        cam.AddComponent<Vignetting>();
        cam.AddComponent<TugCamera>().screenWidth = 120;

        Tug(root.transform);
        Pod(root.transform, "Pod", new Vector3(0, 0, 15));
        Pod(root.transform, "Pod", new Vector3(10, 0, 25));

        GameObject end = Obj("EndZone", root.transform, new Vector3(0, 0, 400), typeof(BoxCollider));
        end.GetComponent<BoxCollider>().isTrigger = true;
        end.GetComponent<BoxCollider>().size = new Vector3(100, 20, 10);
        int next = Application.loadedLevel + 1;
        // The end zone leads to the next scene index if that scene exists and is a level.
        // Otherwise it leads to EndGameCredits, so the last level in the file ends the game.
        end.AddComponent<EndZoneBehavior>().nextLevel = next < Engine.SceneCount && Levels().Contains(Engine.SceneName(next)) ? Engine.SceneName(next) : "EndGameCredits";
        root.SetActive(true);
        // The overlay and sound pools are built after the root is active, because the overlay
        // needs the player to be active.
        Overlay.Build();
        SoundPools.Build();
    }

    /// <summary>The player's tug: thrust, guns, upgrades, the train and its sounds.</summary>
    static GameObject Tug(Transform parent)
    {
        GameObject tug = Obj("Tug", parent, Vector3.zero, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshFilter), typeof(MeshRenderer));
        tug.tag = "Player";
        // Hit rings and the death explosion are sized from the hull's mesh.
        tug.GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-2, -1, -2), new Vector3(2, 1, 2) };
        tug.GetComponent<Rigidbody>().useGravity = false;
        tug.GetComponent<Rigidbody>().drag = 1;
        tug.GetComponent<SphereCollider>().radius = 2;
        tug.AddComponent<DamageableBehavior>();
        tug.AddComponent<PlayerController>();
        PlayerWeaponUpgrade weapon = tug.AddComponent<PlayerWeaponUpgrade>();
        weapon.ammoPath = new[] { "Bullet", "DoubleBullet", "HeavyBullet" };
        // The upgrade arrays run in parallel: level i gives the i-th ammo or amount and costs the
        // i-th price. Level 0 is free; for the weapon, level 2 is HeavyBullet at 1500.
        weapon.costPath = new[] { 0, 500, 1500 };
        PlayerShieldUpgrade shield = tug.AddComponent<PlayerShieldUpgrade>();
        shield.upgradePath = new[] { 0f, 0.5f, 1f };
        shield.costPath = new[] { 0, 400, 1200 };
        PlayerSpeedUpgrade speed = tug.AddComponent<PlayerSpeedUpgrade>();
        speed.upgradePath = new[] { 0f, 0.25f, 0.5f };
        speed.costPath = new[] { 0, 300, 900 };
        // The train is a child of the tug and carries the "Train" tag.
        GameObject train = Obj("Train", tug.transform, Vector3.zero, typeof(TrainSFX), typeof(LineRenderer), typeof(SphereCollider), typeof(TrainBehavior));
        train.tag = "Train";
        Obj("PlayerSFX", tug.transform, Vector3.zero, typeof(PlayerSFX));
        // The gun sits 2 units ahead of the tug's centre and fires the Bullet prefab.
        Obj("MainGun", tug.transform, new Vector3(0, 0, 2), typeof(MachineGun)).GetComponent<MachineGun>().ammo = (GameObject)Resources.Load("Prefabs/Ammo/Bullet");
        return tug;
    }

    /// <summary>A loose pod to tow.</summary>
    public static GameObject Pod(Transform parent, string name, Vector3 position)
    {
        GameObject pod = Obj(name, parent, position, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer), typeof(DamageableBehavior));
        pod.GetComponent<Rigidbody>().useGravity = false;
        pod.GetComponent<Rigidbody>().drag = 1;
        pod.GetComponent<BoxCollider>().size = new Vector3(6, 2, 6);
        // The vertices give mesh bounds of 8 by 2 by 8, wider than the 6 by 2 by 6 collider.
        pod.GetComponent<MeshFilter>().mesh.vertices = new[] { new Vector3(-4, -1, -4), new Vector3(4, 1, 4) };
        pod.AddComponent<PodBehavior>().money = 100;
        return pod;
    }

    static AudioSource Sound(Transform parent, string clip)
    {
        // Each source object is named after the last part of its clip path, so "sfx/ui/menu_hover"
        // gives "menu_hover".
        AudioSource source = Obj(clip.Substring(clip.LastIndexOf('/') + 1), parent, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        source.clip = (AudioClip)Resources.Load(clip);
        source.playOnAwake = false;
        return source;
    }

    static void Credits()
    {
        MainCamera(new Vector3(0, 0, -20));
        GameObject credits = Obj("Credits", null, Vector3.zero);
        string[] lines = ((TextAsset)Resources.Load("Conf/credits")).text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
            if (lines[i].Trim() != "") Obj(lines[i].Trim(), credits.transform, new Vector3(0, -2 * i, 0)).tag = lines[i].StartsWith(" ") ? "Untagged" : "Neutral";
        credits.AddComponent<RotateCredits>();
        GameObject forwarder = Obj("EndGame", null, Vector3.zero, typeof(EndGameForwarder));
        // After 20 seconds, the forwarder's EndGameYo is called.
        AnimationEvent.At(forwarder, CreditsSeconds, forwarder.GetComponent<EndGameForwarder>(), "EndGameYo");
    }

    static void MailChimpTest()
    {
        MainCamera(Vector3.zero);
        MailChimpUI form = Obj("MailChimp", null, Vector3.zero, typeof(MailChimpUI)).GetComponent<MailChimpUI>();
        form.listId = "updates";
        form.isDrawn = true;
        // The test form is drawn from the start and loads MainMenu once sending succeeds.
        form.loadLevelOnSuccess = "MainMenu";
    }

    /// <summary>The GUI showcase with what its inspector holds: a skin, the logo, a background and the page titles.</summary>
    static void Showcase()
    {
        MainCamera(Vector3.zero);
        GameObject showcase = new GameObject("Showcase");
        // The object stays inactive so GUIFeatures and VerticalSlider wake only once the skin,
        // images and titles are set.
        showcase.SetActive(false);
        GUIFeatures g = showcase.AddComponent<GUIFeatures>();
        g.mySkin = new GUISkin();
        g.logo = (Texture2D)Resources.Load("Images/guiLogo");
        g.bgImgs = new[] { (Texture2D)Resources.Load("Images/guiBackground") };
        // There are eight page titles.
        g.screenTitle = new[] { "Logo", "Buttons", "Sliders", "Window", "Popup", "Moving", "Mixed", "Links" };
        showcase.AddComponent<VerticalSlider>();
        showcase.SetActive(true);
    }
}

/// <summary>What an animation event does: calls a method of a component once its time has come.</summary>
public class AnimationEvent : MonoBehaviour
{
    /// <summary>
    /// The delay in seconds, counted from Start.
    /// </summary>
    public float at;
    public Component target;
    public string method;
    /// <summary>
    /// This is set in Start, not in At, so the delay runs from the component's first frame.
    /// </summary>
    float start;

    public static void At(GameObject go, float seconds, Component target, string method)
    {
        AnimationEvent e = go.AddComponent<AnimationEvent>();
        e.at = seconds; e.target = target; e.method = method;
    }

    void Start() { start = Time.time; }

    void Update()
    {
        if (Time.time - start < at) return;
        // The component is disabled before the call, so the method is sent once.
        enabled = false;
        Engine.Send(target, method);
    }
}
