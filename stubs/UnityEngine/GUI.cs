// Stand-in for the Unity engine (plain, written for this project): the immediate-mode GUI. Each
// OnGUI pass records the controls it draws, with their text, in `GUI.drawn`; a button, toggle or
// toolbar entry reports the press the host aimed at it by its text, a text field returns what the
// host typed for the label drawn just before it, and the n-th slider of a pass returns the value
// the host set for it. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
        public static GUIContent none { get { return new GUIContent(""); } }
    }

    public class GUIStyle
    {
        public string name = "";
        /// <summary>
        /// Measures 8 units per character of the longest line and 16 per line for any style, while
        /// Unity measures with the style's font, padding and border; "ab\ncde" gives (24, 32).
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * 8, lines.Length * 16);
        }
        public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
    }

    public class GUISkin : ScriptableObject
    {
        Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        public GUIStyle GetStyle(string name)
        {
            if (!styles.ContainsKey(name)) styles[name] = new GUIStyle { name = name };
            return styles[name];
        }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        static GUISkin currentSkin, defaultSkin = new GUISkin();
        /// <summary>The skin in use; set to null it goes back to the default skin, as in the engine.</summary>
        public static GUISkin skin { get { return currentSkin ? currentSkin : defaultSkin; } set { currentSkin = value; } }
        public static Color color = Color.white, backgroundColor = Color.white;
        public static bool enabled = true;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        /// <summary>The controls of the last OnGUI pass, as "Kind: text".</summary>
        public static List<string> drawn = new List<string>();
        /// <summary>The host's side: the text of a control to press, typing by label, slider values by their order in a pass.</summary>
        public static string press;
        public static Dictionary<string, string> typed = new Dictionary<string, string>();
        public static Dictionary<int, float> slid = new Dictionary<int, float>();
        static List<string> pass = new List<string>();
        static string lastLabel;
        static int sliders;

        internal static void Reset() { drawn.Clear(); press = null; typed.Clear(); slid.Clear(); currentSkin = null; defaultSkin = new GUISkin(); }
        internal static void Begin() { pass = new List<string>(); lastLabel = null; sliders = 0; }
        internal static void End() { drawn = pass; }

        internal static void Record(string kind, string text) { pass.Add(kind + ": " + text); }
        internal static bool Pressed(string text)
        {
            if (press == null || press != text || !enabled) return false;
            press = null;
            return true;
        }
        internal static string Label(string text) { Record("Label", text); lastLabel = text; return text; }
        internal static string Field(string kind, string value)
        {
            Record(kind, (lastLabel ?? "") + " = " + value);
            string v;
            if (lastLabel != null && typed.TryGetValue(lastLabel, out v)) { typed.Remove(lastLabel); return v; }
            return value;
        }
        internal static float Slider(float value, float min, float max)
        {
            int n = sliders++;
            Record("Slider", n + " = " + value);
            float v;
            // The ends may come either way round (a vertical slider's top value may be the larger).
            if (slid.TryGetValue(n, out v)) { slid.Remove(n); return Mathf.Clamp(v, Mathf.Min(min, max), Mathf.Max(min, max)); }
            return value;
        }
        internal static bool Toggled(bool value, string text) { Record("Toggle", text + " = " + value); return Pressed(text) ? !value : value; }

        /// <summary>
        /// The rects and styles handed to these drawing calls are ignored: controls are only
        /// recorded, while Unity lays them out and draws them inside the rect.
        /// </summary>
        public static void Label(Rect r, string text) { Label(text); }
        public static void Label(Rect r, string text, GUIStyle style) { Label(text); }
        public static void Box(Rect r, string text) { Record("Box", text); }
        public static void Box(Rect r, GUIContent content) { Record("Box", content.text); }
        public static void Box(Rect r, string text, GUIStyle style) { Record("Box", text); }
        public static bool Button(Rect r, string text) { Record("Button", text); return Pressed(text); }
        public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, text); }
        public static bool Toggle(Rect r, bool value, string text) { return Toggled(value, text); }
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return Toggled(value, text); }
        public static int Toolbar(Rect r, int selected, string[] texts)
        {
            Record("Toolbar", string.Join("|", texts));
            for (int i = 0; i < texts.Length; i++) if (Pressed(texts[i])) return i;
            return selected;
        }
        public static float HorizontalSlider(Rect r, float value, float min, float max) { return Slider(value, min, max); }
        public static float HorizontalSlider(Rect r, float value, float min, float max, GUIStyle slider, GUIStyle thumb) { return Slider(value, min, max); }
        public static float VerticalSlider(Rect r, float value, float min, float max) { return Slider(value, min, max); }
        public static string TextField(Rect r, string text) { return Field("TextField", text); }
        /// <summary>
        /// The mask character is ignored and the plain text is recorded, while Unity shows only
        /// mask characters in its place.
        /// </summary>
        public static string PasswordField(Rect r, string text, char mask) { return Field("PasswordField", text); }
        public static void DrawTexture(Rect r, Texture t) { Record("Texture", t == null ? "" : t.name); }
        public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alpha) { DrawTexture(r, t); }
        public static Rect Window(int id, Rect r, WindowFunction f, string title) { Record("Window", title); f(id); return r; }
        public static Rect Window(int id, Rect r, WindowFunction f, string title, GUIStyle style) { return Window(id, r, f, title); }
        /// <summary>
        /// Empty here; in Unity it lets the user drag the window by this control.
        /// </summary>
        public static void DragWindow() { }
        /// <summary>
        /// Returns the scroll position unchanged and ignores the view rect, while Unity returns the
        /// position after the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Rect r, Vector2 position, Rect view) { return position; }
        public static void EndScrollView() { }
        /// <summary>
        /// Both are empty, so control names and keyboard focus are not kept, unlike Unity.
        /// </summary>
        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] o) { GUI.Label(text); }
        public static void Box(string text, params GUILayoutOption[] o) { GUI.Record("Box", text); }
        public static bool Button(string text, params GUILayoutOption[] o) { GUI.Record("Button", text); return GUI.Pressed(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.Toggled(value, text); }
        public static string TextField(string text, params GUILayoutOption[] o) { return GUI.Field("TextField", text); }
        public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] o) { return GUI.Slider(value, min, max); }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        /// <summary>
        /// Gives an empty option, so the width is ignored, unlike Unity, where the option fixes the
        /// control's width.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    }
}
