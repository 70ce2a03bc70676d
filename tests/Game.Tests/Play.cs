using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as the host does, on a fresh save, and drives it with the host's commands.</summary>
public static class Play
{
    public static void Start(bool keepPrefs = false)
    {
        Engine.Reset();
        Random.seed = 1;
        string prefs = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + System.Environment.ProcessId + ".json");
        if (!keepPrefs) File.Delete(prefs);
        PlayerPrefs.path = prefs;
        Scenes.Register();
        Engine.LoadScene(0);
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Run(c);
    }

    public static GameObject Tug { get { return GameObject.FindWithTag("Player"); } }
    public static DamageableBehavior Hull(string name) { return GameObject.Find(name).GetComponent<DamageableBehavior>(); }
    public static BaseAmmo[] Shots { get { return Engine.Objects.Select(g => g.GetComponent<BaseAmmo>()).Where(a => a != null).ToArray(); } }

    public static bool Logged(string text) { return Engine.log.Any(l => l.Contains(text)); }

    public static void ToMenu()
    {
        Do("seconds " + (Scenes.SplashSeconds + 1));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
