// Stand-in for the Unity engine (plain, written for this project): the frame loop that runs the
// scripts' messages and coroutines, destruction, cloning, scene loading, Time, Debug and
// Application. `Engine` is the stand-in's own face to the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> scene = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int pendingLevel = -1;
        internal static AsyncOperation pendingLoad;

        /// <summary>Seconds of one frame at timeScale 1.</summary>
        public static float step = 1f / 30f;
        public static bool quit;
        public static List<string> log = new List<string>();
        public static List<string> errors = new List<string>();

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static int SceneCount { get { return scenes.Count; } }
        public static string SceneName(int index) { return scenes[index].Key; }
        public static IEnumerable<GameObject> Objects { get { return scene.Where(g => !g.destroyed); } }

        /// <summary>Forgets every object, scene, coroutine, input and time (the tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            scene.Clear(); coroutines.Clear(); doomed.Clear(); scenes.Clear(); log.Clear(); errors.Clear();
            pendingLevel = -1; pendingLoad = null; quit = false;
            Application.level = -1;
            Time.time = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1; Time.captureFramerate = 0;
            Input.Reset();
            GUI.Reset();
            Resources.cache.Clear();
            PlayerPrefs.Forget();
            Physics.contacts.Clear();
        }

        public static void Frames(int n) { for (int i = 0; i < n && !quit; i++) Frame(); }

        public static void Frame()
        {
            float dt = Time.captureFramerate > 0 ? 1f / Time.captureFramerate : step;
            Time.frameCount++;
            // Real time moves by the frame's length rather than by the wall clock as in Unity, so
            // it keeps in step with captureFramerate or step.
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs once a frame with that frame's deltaTime. Unity calls it on its
                // own fixed step instead, from none to several times a frame.
                Broadcast("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");
            // Mouse messages go out after LateUpdate, whereas Unity sends its OnMouse messages
            // among the input events before Update.
            Input.MouseMessages();
            GUI.Begin();
            // OnGUI is called once a frame, where Unity calls it once per GUI event, at least for
            // layout and repaint.
            Broadcast("OnGUI");
            GUI.End();
            RunDestroys();
            if (pendingLevel >= 0) LoadPending();
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.enabled && b.awoken && !b.destroyed && go.activeInHierarchy) yield return b;
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Live())
                if (!b.started) { b.started = true; Send(b, "Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live())
                if (b.started && b.enabled) Send(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + args;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[key] = m;
        }

        /// <summary>Calls a message on one component, as the engine does; an exception is logged and the frame goes on.</summary>
        public static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); return null; }
        }

        /// <summary>Sends a message to every enabled script on a game object.</summary>
        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            if (go == null || !go.activeInHierarchy) return;
            // Disabled scripts are skipped here, though Unity's SendMessage reaches disabled
            // scripts too.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.enabled && b.awoken && !b.destroyed) Send(b, message, args);
        }

        static void Fail(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static void Wake(Component c)
        {
            if (c is Behaviour b && !b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour)
                {
                    Send(b, "Awake");
                    if (b.enabled && !b.destroyed) Send(b, "OnEnable");
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || wasActive == go.activeInHierarchy) return;
            foreach (Transform t in GameObject.AllTransforms(go.transform))
            {
                bool on = true;
                for (Transform up = t; up != go.transform && on; up = up.par) on = up.go.activeSelf;
                if (!on) continue;
                foreach (Component c in t.go.components.ToArray())
                {
                    if (!(c is Behaviour b)) continue;
                    if (!wasActive && !b.awoken) Wake(b);
                    else if (b.enabled && b is MonoBehaviour) Send(b, wasActive ? "OnDisable" : "OnEnable");
                }
            }
        }

        // Coroutines ------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waiting;
            if (w is WaitForSeconds s) return Time.time >= co.until;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation a) return a.isDone;
            return Time.frameCount >= co.resumeFrame;
        }

        static void Advance(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                    co.waiting = y;
                    co.resumeFrame = Time.frameCount + 1;
                    if (y is WaitForSeconds s) co.until = Time.time + s.seconds;
                    return;
                }
            }
            catch (Exception e) { Fail(e); co.stack.Clear(); }
            co.done = true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Destruction -----------------------------------------------------------------------

        internal static void Destroy(Object obj, float delay)
        {
            if ((object)obj != null) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            var due = doomed.Where(d => d.Value <= Time.time).ToList();
            doomed.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform passed alone is only marked destroyed in the last branch, where Unity
            // refuses to destroy a transform and logs an error.
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Transform t in GameObject.AllTransforms(go.transform).Reverse())
                {
                    foreach (Component c in t.go.components.ToArray()) Unhook(c, active && t.go.activeInHierarchy);
                    foreach (Component c in t.go.components) c.destroyed = true;
                    t.go.destroyed = true;
                    scene.Remove(t.go);
                }
                if (go.transform.par != null) go.transform.par.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Unhook(c, c.go != null && c.go.activeInHierarchy);
                c.destroyed = true;
                if (c.go != null) c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Unhook(Component c, bool active)
        {
            if (c.destroyed || !(c is MonoBehaviour b) || !b.awoken) return;
            if (active && b.enabled) Send(b, "OnDisable");
            Send(b, "OnDestroy");
        }

        // Cloning ---------------------------------------------------------------------------

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                GameObject src = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy = CloneTree(src, null, map);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map) if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                copy.transform.lpos = position ?? src.transform.position;
                copy.transform.lrot = rotation ?? src.transform.rotation;
                foreach (Transform t in GameObject.AllTransforms(copy.transform)) { t.go.inScene = true; scene.Add(t.go); }
                if (copy.activeInHierarchy)
                    foreach (Transform t in GameObject.AllTransforms(copy.transform))
                        if (t.go.activeInHierarchy) foreach (Component c in t.go.components.ToArray()) Wake(c);
                return map[original];
            }
            Object o = (Object)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            o.id = original.GetInstanceID() + 1000000;
            o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
            {
                Component n = Create(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            Transform tr = go.transform;
            tr.lpos = src.transform.lpos; tr.lrot = src.transform.lrot; tr.lscale = src.transform.lscale;
            if (parent != null) { tr.par = parent; parent.children.Add(tr); }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, tr, map);
            return go;
        }

        static readonly HashSet<string> skip = new HashSet<string> { "go", "id", "destroyed", "awoken", "started", "par", "children", "lpos", "lrot", "lscale" };

        /// <summary>The engine's own components copy all their state; scripts copy their public fields.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Namespace == "UnityEngine";
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The skipped names are the engine's own bookkeeping; a script's field may share one (a list named children).
                    if (skip.Contains(f.Name) && t.Namespace == "UnityEngine" || f.IsInitOnly && !engine || !engine && !f.IsPublic) continue;
                    // A script's field of its own serializable class or struct keeps the value the
                    // new component starts with, while Unity copies it from the original.
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        /// <summary>A new component; as the engine's serializer does, a script's public texts, arrays and
        /// lists that its code leaves null start empty.</summary>
        internal static Component Create(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            if (type.Namespace == "UnityEngine") return c;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || f.GetValue(c) != null || !Serializable(f.FieldType)) continue;
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
            return c;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine"
                || t == typeof(AnimationCurve);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // Types and scenes ------------------------------------------------------------------

        static Dictionary<string, Type> types = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
            return types[name] = t;
        }
        static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
        }

        internal static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return i;
        }

        /// <summary>Loads a scene at once (the host's start and `load`).</summary>
        public static void LoadScene(int index)
        {
            pendingLevel = index;
            LoadPending();
        }

        static void LoadPending()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in scene.ToArray()) if (go.transform.par == null) DestroyNow(go);
            scene.Clear();
            coroutines.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
            Application.level = index;
            scenes[index].Value();
            if (pendingLoad != null) { pendingLoad.isDone = true; pendingLoad = null; }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal object waiting;
        internal int resumeFrame;
        internal float until;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Before the load runs, progress already reads 0.9, where Unity's grows from 0 as the load
        /// goes on.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int captureFramerate;
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors are logged as plain messages and never reach errors, while Unity
        /// tags each with its own log type.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        static void Write(string line)
        {
            Engine.log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Application
    {
        internal static int level = -1;
        public static int loadedLevel { get { return level; } }
        public static string loadedLevelName { get { return level < 0 ? "" : Engine.scenes[level].Key; } }
        public static bool isLoadingLevel { get { return Engine.pendingLevel >= 0; } }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.scenes.Count) Debug.LogError("Level " + index + " couldn't be loaded: not in the build settings.");
            else Engine.pendingLevel = index;
        }
        public static void LoadLevel(string name)
        {
            int i = Engine.SceneIndex(name);
            if (i >= 0) Engine.pendingLevel = i;
        }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.pendingLoad = new AsyncOperation();
            LoadLevel(name);
            return Engine.pendingLoad;
        }
        public static void Quit() { Engine.quit = true; }
        /// <summary>
        /// Nothing is opened, where Unity hands the URL to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); Engine.log.Add("OpenURL: " + url); }

        /// <summary>Writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string path)
        {
            int w = Screen.width, h = Screen.height;
            var raw = new MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            using (var png = new BinaryWriter(File.Create(path)))
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                byte[] header = new byte[13];
                BigEndian(header, 0, w); BigEndian(header, 4, h);
                header[8] = 8; header[9] = 2;
                Chunk(png, "IHDR", header);
                Chunk(png, "IDAT", raw.ToArray());
                Chunk(png, "IEND", new byte[0]);
            }
        }
        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(BinaryWriter w, string type, byte[] data)
        {
            byte[] len = new byte[4], crc = new byte[4];
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            BigEndian(len, 0, data.Length);
            uint c = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            BigEndian(crc, 0, (int)~c);
            w.Write(len); w.Write(body); w.Write(crc);
        }
    }
}
