// Stand-in for the Unity engine (plain, written for this project): Resources.Load from the build
// output's Resources/ folder (text assets, prefabs written as plain JSON, blank art placeholders),
// text assets, and PlayerPrefs kept in a small file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] texts = { ".txt", ".json", ".ini", ".xml", ".bytes" };
        static readonly string[] textures = { ".png", ".jpg", ".psd", ".tga" };
        static readonly string[] sounds = { ".wav", ".mp3", ".ogg", ".aif" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f))
            {
                Object asset = FromFile(file);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(FromFile).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        static Object FromFile(string file)
        {
            if (cache.TryGetValue(file, out Object cached) && cached) return cached;
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            Object asset = null;
            // Only text files, prefabs and .obj vertex and face lines are read from disk. A .mat
            // always gives a material with no shader and no colours. An image always gives a blank
            // 2 by 2 texture, and a sound gives a clip made from its name without reading the
            // file. Unity instead loads the saved material and the image at its real size.
            if (texts.Contains(ext)) asset = new TextAsset { text = File.ReadAllText(file) };
            else if (ext == ".prefab") asset = Prefab(JsonDocument.Parse(File.ReadAllText(file)).RootElement, null, null);
            else if (ext == ".mat") asset = new Material((Shader)null);
            else if (ext == ".physicmaterial") asset = new PhysicMaterial();
            else if (ext == ".obj") asset = new Mesh { vertices = ObjVertices(file), triangles = ObjTriangles(file) };
            else if (textures.Contains(ext)) asset = new Texture2D(2, 2);
            else if (sounds.Contains(ext)) asset = new AudioClip(name, 1);
            if (asset == null) return null;
            asset.name = name;
            return cache[file] = asset;
        }

        // A mesh placeholder is a Wavefront .obj file; only its vertex lines ("v x y z") and
        // triangle lines ("f a b c", from 1) are read, enough to give the mesh its vertices, bounds
        // and triangles.
        static Vector3[] ObjVertices(string file)
        {
            return File.ReadAllLines(file).Select(l => l.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Where(w => w.Length >= 4 && w[0] == "v")
                .Select(w => new Vector3(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture),
                    float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[3], System.Globalization.CultureInfo.InvariantCulture)))
                .ToArray();
        }

        static int[] ObjTriangles(string file)
        {
            return File.ReadAllLines(file).Select(l => l.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Where(w => w.Length == 4 && w[0] == "f")
                .SelectMany(w => w.Skip(1).Select(i => int.Parse(i.Split('/')[0]) - 1)).ToArray();
        }

        // Prefabs: {"name", "tag", "layer", "active", "position", "rotation" (euler), "scale",
        // "components": [{"type": "Name", field: value, ...}], "children": [...]}. A field holding an
        // asset takes its Resources path; "#Child/Path" names a part of the prefab itself; bounds
        // are [centre x, y, z, size x, y, z]; a curve is its keys, [time, value, inTangent, outTangent].
        static GameObject Prefab(JsonElement e, Transform parent, List<Action> links)
        {
            bool top = links == null;
            if (top) links = new List<Action>();
            GameObject go = new GameObject(Str(e, "name", "Prefab"), false);
            go.tag = Str(e, "tag", "Untagged");
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("active", out JsonElement active)) go.activeSelf = active.GetBoolean();
            Transform t = go.transform;
            if (parent != null) { t.par = parent; parent.children.Add(t); }
            if (e.TryGetProperty("position", out JsonElement p)) t.lpos = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out JsonElement r)) t.lrot = Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null));
            if (e.TryGetProperty("scale", out JsonElement s)) t.lscale = (Vector3)Convert(s, typeof(Vector3), null);
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = Engine.FindType(c.GetProperty("type").GetString());
                    if (type == null) throw new Exception("Prefab " + go.name + ": no component type " + c.GetProperty("type").GetString());
                    Component comp = type == typeof(Transform) ? t : Engine.Create(type);
                    if (comp != t) go.Attach(comp);
                    foreach (JsonProperty f in c.EnumerateObject())
                        if (f.Name != "type") { JsonProperty field = f; links.Add(() => Set(comp, field.Name, field.Value, go)); }
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Prefab(child, t, links);
            if (top) foreach (Action link in links) link();
            return go;
        }

        static string Str(JsonElement e, string key, string fallback)
        {
            return e.TryGetProperty(key, out JsonElement v) ? v.GetString() : fallback;
        }

        /// <summary>Sets a field or property of a component from a plain value (the prefab files and the host's `set`).</summary>
        public static void Set(Component c, string member, JsonElement value, GameObject within)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = c.GetType().GetField(member, all);
            PropertyInfo p = f == null ? c.GetType().GetProperty(member, all) : null;
            if (f == null && p == null) throw new Exception(c.GetType().Name + " has no member " + member);
            Type type = f != null ? f.FieldType : p.PropertyType;
            object v = Convert(value, type, within);
            if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
        }

        static object Convert(JsonElement v, Type type, GameObject within)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble(), type);
            if (typeof(Object).IsAssignableFrom(type)) return Asset(v.GetString(), type, within);
            if (type == typeof(AnimationCurve))
                return new AnimationCurve(v.EnumerateArray().Select(k => k.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray())
                    .Select(k => new Keyframe(k[0], k[1], k.Length > 2 ? k[2] : 0, k.Length > 3 ? k[3] : 0)).ToArray());
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object[] items = v.EnumerateArray().Select(x => Convert(x, item, within)).ToArray();
                Array a = Array.CreateInstance(item, items.Length);
                Array.Copy(items, a, items.Length);
                return type.IsArray ? a : Activator.CreateInstance(type, a);
            }
            float[] n = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
            float at(int i) { return i < n.Length ? n[i] : 0; }
            if (type == typeof(Vector2)) return new Vector2(at(0), at(1));
            if (type == typeof(Vector3)) return new Vector3(at(0), at(1), at(2));
            if (type == typeof(Vector4)) return new Vector4(at(0), at(1), at(2), at(3));
            if (type == typeof(Color)) return new Color(at(0), at(1), at(2), n.Length > 3 ? n[3] : 1);
            if (type == typeof(Quaternion)) return Quaternion.Euler(at(0), at(1), at(2));
            if (type == typeof(Rect)) return new Rect(at(0), at(1), at(2), at(3));
            if (type == typeof(Bounds)) return new Bounds(new Vector3(at(0), at(1), at(2)), new Vector3(at(3), at(4), at(5)));
            throw new Exception("No plain form for " + type.Name);
        }

        static Object Asset(string path, Type type, GameObject within)
        {
            if (!path.StartsWith("#")) return Load(path, type) ?? throw new Exception("No resource " + path);
            string part = path.Substring(1);
            Transform t = part == "" ? within.transform : Root(within.transform).Find(part);
            if (t == null) throw new Exception("No part " + part + " in " + within.name);
            return type == typeof(GameObject) ? (Object)t.gameObject : type == typeof(Transform) ? t : t.gameObject.GetComponent(type);
        }
        static Transform Root(Transform t) { while (t.par != null) t = t.par; return t; }
    }

    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.json";
        static Dictionary<string, string> values;
        static string loadedFrom;

        internal static void Forget() { values = null; }
        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != path)
            {
                loadedFrom = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }
        /// <summary>
        /// Every set, and every delete below, rewrites the whole file at once. Unity keeps changes
        /// in memory and writes them on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Put(string key, string value) { Values()[key] = value; Save(); }
        static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(values)); }
        static string Get(string key, string kind)
        {
            return Values().TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;
        }
        static string Invariant(float f) { return f.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }

        public static void SetInt(string key, int value) { Put(key, "i:" + value); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static void SetFloat(string key, float value) { Put(key, "f:" + Invariant(value)); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "f:");
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static void SetString(string key, string value) { Put(key, "s:" + value); }
        public static string GetString(string key) { return Get(key, "s:") ?? ""; }
        public static void DeleteKey(string key) { Values().Remove(key); Save(); }
        /// <summary>What is stored, one "key = value" a line (the host's `prefs`).</summary>
        public static IEnumerable<string> Dump() { return Values().Select(p => p.Key + " = " + p.Value.Substring(2)); }
    }
}
