/*
 * Runs the simulated game from a text script. Main registers the scenes and loads scene 0, then
 * passes each line that is not blank and not a # line to Run, until input ends or the quit flag is
 * set. Run splits the line into words. Most commands that feed input set Input or GUI state and
 * then advance a frame, so scripts see the change before the next command. Find turns names into
 * objects, and the set and call commands use reflection to write fields and call methods. Any
 * error is printed with a "? " prefix and the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads scene 0 and reads commands, one a line, from the script
/// named on the command line or from standard input (README.md lists them).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(0);
        // A path argument reads commands from that file; with no argument they come from standard
        // input, so the host can also be driven by hand.
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        // The quit flag is checked before the next read, so a "quit" command stops the loop
        // without reading another line.
        while (!Engine.quit && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            // Any exception counts as a failed command and is printed: a missing word, a bad
            // number, an unknown object or a failing script. The loop then moves to the next line.
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine, whatever its locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        // Runs of spaces collapse, so w holds only words. rest keeps the text after the command
        // with its inner spaces, for names that contain spaces.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "frames": Engine.Frames(int.Parse(w[1])); break;
            // Seconds become whole frames, rounded up. With a step of 0.02, "seconds 0.05" gives
            // 2.5 steps, which rounds up to 3 frames.
            case "seconds": Engine.Frames((int)Math.Ceiling(F(w[1]) / Engine.step)); break;
            // One frame runs after the load so the new scene's objects have started before the
            // next command.
            case "load": Application.LoadLevel(rest); Engine.Frame(); break;
            // The key stays down until a matching keyup. The frame lets scripts see it go down.
            case "key": Input.SetKey(rest, true); Engine.Frame(); break;
            case "keyup": Input.SetKey(rest, false); Engine.Frame(); break;
            case "mouse": Input.SetMouse(F(w[1]), F(w[2])); Engine.Frame(); break;
            case "click": Click(new Vector3(F(w[1]), F(w[2]), 0)); break;
            case "touch":
                Input.SetMouse(F(w[1]), F(w[2]));
                // w[3] must be a TouchPhase name such as Began or Ended. The parse is
                // case-sensitive.
                Input.SetTouches(new Touch { position = new Vector2(F(w[1]), F(w[2])), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3]) });
                Engine.Frame();
                // An Ended touch is seen for one frame, then the touch list is emptied so later
                // frames see no touch.
                if (w[3] == "Ended") Input.SetTouches();
                break;
            case "clickon": Click(OnScreen(Find(rest).transform.position)); break;
            case "press":
                GUI.press = rest;
                Engine.Frame();
                // If GUI.press is still set after the frame, no drawn control took the press. It
                // is reported and cleared so it does not fire on a later frame.
                if (GUI.press != null) { Console.WriteLine("? no control \"" + rest + "\" drawn"); GUI.press = null; }
                break;
            case "type":
                // "type Some field = text" splits at " = ", so the field name may contain spaces.
                // Without " = ", the first word is the field, so "type Level 3" stores "3" under
                // "Level".
                int eq = rest.IndexOf(" = ");
                if (eq > 0) GUI.typed[rest.Substring(0, eq)] = rest.Substring(eq + 3);
                else GUI.typed[w[1]] = rest.Substring(w[1].Length).Trim();
                Engine.Frame();
                break;
            case "slider": GUI.slid[int.Parse(w[1])] = F(w[2]); Engine.Frame(); break;
            case "spawn":
                // w[1] is the resource path and w[2] the new name. The position is used only when
                // all three coordinates follow; otherwise the object spawns at the origin.
                GameObject spawned = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(w[1]),
                    w.Length > 5 ? new Vector3(F(w[3]), F(w[4]), F(w[5])) : Vector3.zero, Quaternion.identity);
                spawned.name = w[2];
                break;
            case "add": Find(w[1]).AddComponent(w[2]); break;
            case "set":
                // w[2] has the form Component.member: cf[0] names the component type and cf[1] the
                // field.
                string[] cf = w[2].Split('.');
                string value = line.Substring(line.IndexOf(w[2]) + w[2].Length).Trim();
                JsonElement json;
                // The value is read as JSON. Text that is not valid JSON is re-serialized as a
                // JSON string, so 100 stays a number and hello becomes the string "hello".
                try { json = JsonDocument.Parse(value).RootElement; }
                catch (JsonException) { json = JsonDocument.Parse(JsonSerializer.Serialize(value)).RootElement; }
                GameObject target = Find(w[1]);
                // "@Name" references are handled by SetNamed first. Any other value falls through
                // to Resources.Set.
                if (!SetNamed(target.GetComponent(cf[0]), cf[1], json)) Resources.Set(target.GetComponent(cf[0]), cf[1], json, target);
                break;
            case "call":
                string[] cm = w[2].Split('.');
                Component c = Find(w[1]).GetComponent(cm[0]);
                // The method is the first one whose name matches and whose parameter count equals
                // the number of words after Component.method. Private methods count too.
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(x => x.Name == cm[1] && x.GetParameters().Length == w.Length - 3);
                // Each word is converted to its parameter's type with the invariant culture, so
                // "0.5" can fill a float and "3" an int.
                object[] margs = m.GetParameters().Select((p, i) => Convert.ChangeType(w[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Engine.Send(c, cm[1], margs);
                break;
            case "show": Show(Find(rest)); break;
            case "gui": foreach (string d in GUI.drawn) Console.WriteLine(d); break;
            case "prefs": foreach (string p in PlayerPrefs.Dump()) Console.WriteLine(p); break;
            case "scene": Console.WriteLine(Application.loadedLevelName + " (" + Application.loadedLevel + ")"); break;
            // Only root objects are listed; children appear through the show command.
            case "objects": foreach (GameObject go in Engine.Objects.Where(g => g.transform.parent == null)) Console.WriteLine(go.name); break;
            case "quit": Engine.quit = true; break;
            default: Console.WriteLine("? unknown command " + w[0]); break;
        }
    }

    static GameObject Find(string name)
    {
        // The search goes in this order: an active object with the name that some camera shows on
        // screen, then GameObject.Find, then any object with the name even if inactive, and last
        // an active object whose script holds the name as a public text. A visible button
        // therefore wins over a hidden one of the same name.
        GameObject go = Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && Seen(g.transform.position) != null) ?? GameObject.Find(name) ?? Engine.Objects.FirstOrDefault(g => g.name == name)
            ?? Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && g.GetComponents<MonoBehaviour>().Any(c => Labelled(c, name)));
        if (go == null) throw new Exception("no object " + name);
        return go;
    }

    /// <summary>
    /// An Object-typed field, or a list or array of them, given "@Name" (or ["@A", "@B"]): the
    /// objects of the scene so named ("@Name/Child" for a part), as the object, its transform or
    /// its component of the field's type.
    /// </summary>
    static bool SetNamed(Component c, string member, JsonElement value)
    {
        List<JsonElement> items = value.ValueKind == JsonValueKind.Array ? value.EnumerateArray().ToList() : new List<JsonElement> { value };
        // A value that is not all "@" strings, and an empty array, return false, so the caller
        // hands the value to Resources.Set instead.
        if (items.Count == 0 || !items.All(e => e.ValueKind == JsonValueKind.String && e.GetString().StartsWith("@"))) return false;
        FieldInfo f = c.GetType().GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (f == null) return false;
        // item is the element type: the array's element, the first generic argument for a type
        // such as List<T>, or else the field type itself.
        Type type = f.FieldType, item = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : type;
        Array found = Array.CreateInstance(item, items.Count);
        for (int i = 0; i < items.Count; i++)
        {
            GameObject go = Find(items[i].GetString().Substring(1));
            found.SetValue(item == typeof(GameObject) ? go : item == typeof(Transform) ? go.transform : (object)go.GetComponent(item), i);
        }
        // An array field takes the array itself. A generic field is built by passing the array to
        // its constructor. A single field takes the first found object.
        f.SetValue(c, type.IsArray ? found : type != item ? Activator.CreateInstance(type, found) : found.GetValue(0));
        return true;
    }

    /// <summary>Where a camera shows the point (an overlay camera before the main one).</summary>
    static Vector3 OnScreen(Vector3 world) { return Seen(world) ?? Camera.main.WorldToScreenPoint(world); }

    /// <summary>Where a camera that sees the point shows it, or null if none does.</summary>
    static Vector3? Seen(Vector3 world)
    {
        Camera main = Camera.main;
        // Enabled cameras on active objects are sorted so the main camera comes last (false sorts
        // before true). An overlay camera that sees the point therefore wins.
        foreach (Camera cam in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled).OrderBy(c => c == main))
        {
            Vector3 p = cam.WorldToScreenPoint(world);
            // The point counts as seen when it lies inside the screen rectangle and its depth lies
            // between the near and far clip planes.
            if (p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height && p.z >= cam.nearClipPlane && p.z <= cam.farClipPlane) return p;
        }
        return null;
    }

    /// <summary>Whether a script holds the name as one of its public texts (a button's label, a stage's title).</summary>
    static bool Labelled(MonoBehaviour c, string name)
    {
        return c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(string)).Any(f => (string)f.GetValue(c) == name)
            || c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0).Any(p => (string)p.GetValue(c) == name);
    }

    static void Click(Vector3 at)
    {
        // There are three frames: the move, the press and the release. Scripts can therefore see
        // the hover, the button going down and the button going up on separate frames.
        Input.SetMouse(at.x, at.y);
        Engine.Frame();
        Input.SetKey("mouse 0", true);
        Engine.Frame();
        Input.SetKey("mouse 0", false);
        Engine.Frame();
    }

    static void Show(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(go.name + " tag " + go.tag + (go.activeInHierarchy ? "" : " (inactive)") + " at " + t.position + " rot " + t.eulerAngles + " scale " + t.localScale);
        // Skip(1) leaves out the first component, the Transform, whose position, rotation and
        // scale the line above already prints.
        foreach (Component c in go.GetComponents<Component>().Skip(1))
        {
            var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + "=" + Text(f.GetValue(c)));
            Console.WriteLine("  " + c.GetType().Name + " " + string.Join(" ", fields));
        }
        foreach (Transform child in t) Console.WriteLine("  child " + child.name);
    }

    static string Text(object v)
    {
        // Unity objects print by name. The object's bool test also treats a destroyed object as
        // "null".
        if (v is UnityEngine.Object o) return o ? o.name : "null";
        // Collections print only their count, such as "[3]", not their items.
        if (v is System.Collections.ICollection list) return "[" + list.Count + "]";
        return v == null ? "null" : Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
