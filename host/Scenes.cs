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
    public const float SplashSeconds = 3, CreditsSeconds = 20;

    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("MainMenu", MainMenu);
        foreach (string level in Levels()) Engine.RegisterScene(level, Level);
        Engine.RegisterScene("EndGameCredits", Credits);
        Engine.RegisterScene("MailChimpTest", MailChimpTest);
    }

    /// <summary>The section ids of Conf/levels_game in the order of their sceneIndex (2, 3, ...).</summary>
    public static List<string> Levels()
    {
        string[] lines = ((TextAsset)Resources.Load("Conf/levels_game")).text.Split('\n').Select(l => l.Trim()).ToArray();
        INIContent ini = INIFile.ParseFile(lines);
        return lines.Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']'))
            .OrderBy(id => ini.GetInt("sceneIndex", id, 0)).ToList();
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = position;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject MainCamera(Vector3 position)
    {
        GameObject cam = Obj("Main Camera", null, position, typeof(Camera));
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
        cam.SetActive(false);
        cam.AddComponent<Vignetting>();
        MainMenuController menu = cam.AddComponent<MainMenuController>();
        menu.menuItemsIn = new Vector3(0, 0, 10); menu.menuItemsOut = new Vector3(-30, 0, 10);
        menu.optionsItemsIn = new Vector3(-4, 0, 10); menu.optionsItemsOut = new Vector3(30, 0, 10);
        menu.creditsItemsIn = new Vector3(0, 0, 10); menu.creditsItemsOut = new Vector3(0, 30, 10);
        menu.levelsItemsIn = new Vector3(0, 0, 10); menu.levelsItemsOut = new Vector3(0, -30, 10);
        Transform items = Obj("MenuItems", cam.transform, menu.menuItemsIn).transform;
        Obj("OptionsItems", cam.transform, menu.optionsItemsOut);
        Obj("CreditsItems", cam.transform, menu.creditsItemsOut);
        Obj("LevelsItems", cam.transform, menu.levelsItemsOut);
        var destinations = new[] { MainMenuController.ButtonDestination.START, MainMenuController.ButtonDestination.OPTIONS,
            MainMenuController.ButtonDestination.CREDITS, MainMenuController.ButtonDestination.SIGNUP, MainMenuController.ButtonDestination.QUIT };
        for (int i = 0; i < destinations.Length; i++)
        {
            GameObject button = Obj(destinations[i].ToString(), items, new Vector3(0, 2 - i, 0), typeof(BoxCollider), typeof(MeshRenderer));
            button.transform.localScale = new Vector3(3, 0.8f, 0.1f);
            button.GetComponent<MeshRenderer>().material = (Material)Resources.Load("Materials/MenuButton");
            Sound(button.transform, "sfx/ui/menu_hover");
            Sound(button.transform, "sfx/ui/menu_select");
            button.AddComponent<MainMenuScreenButton>().destination = destinations[i];
        }
        cam.SetActive(true);
    }

    static void Level()
    {
        MainCamera(new Vector3(0, 100, -5)).transform.eulerAngles = new Vector3(90, 0, 0);
    }

    static AudioSource Sound(Transform parent, string clip)
    {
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
        AnimationEvent.At(forwarder, CreditsSeconds, forwarder.GetComponent<EndGameForwarder>(), "EndGameYo");
    }

    static void MailChimpTest()
    {
        MainCamera(Vector3.zero);
        MailChimpUI form = Obj("MailChimp", null, Vector3.zero, typeof(MailChimpUI)).GetComponent<MailChimpUI>();
        form.listId = "updates";
        form.isDrawn = true;
        form.loadLevelOnSuccess = "MainMenu";
    }
}

/// <summary>What an animation event does: calls a method of a component once its time has come.</summary>
public class AnimationEvent : MonoBehaviour
{
    public float at;
    public Component target;
    public string method;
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
        enabled = false;
        Engine.Send(target, method);
    }
}
