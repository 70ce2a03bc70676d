// Stand-in for the Unity engine (plain, written for this project): input set by the host (keys,
// axes, buttons, mouse, touches), the mouse messages sent to what the main camera sees, the
// screen's size, and cameras with their projections.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static List<Touch> touchList = new List<Touch>();
        static GameObject hover, pressed;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }

        /// <summary>The host's side: a key or mouse button ("mouse 0") goes down or up, the mouse moves, a touch is set.</summary>
        public static void SetKey(string key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }
        public static void SetTouches(params Touch[] list) { touchList = list.ToList(); }

        internal static void Reset()
        {
            held.Clear(); before.Clear(); touchList.Clear(); hover = pressed = null;
            mousePosition = Vector3.zero;
        }
        internal static void EndFrame() { before = new HashSet<string>(held); }

        public static bool GetKey(string key) { return held.Contains(key); }
        public static bool GetKeyDown(string key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(string key) { return !held.Contains(key) && before.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }

        /// <summary>
        /// A button name other than Fire1 or Jump is read as a key name here, while Unity throws
        /// for a button that is not set up in its input settings.
        /// </summary>
        static string Button(string name) { return name == "Fire1" ? "mouse 0" : name == "Jump" ? "space" : name; }
        public static bool GetButtonDown(string name) { return GetKeyDown(Button(name)) || name == "Fire1" && GetKeyDown("left ctrl"); }
        public static bool GetButtonUp(string name) { return GetKeyUp(Button(name)) || name == "Fire1" && GetKeyUp("left ctrl"); }

        /// <summary>
        /// Returns -1, 0 or 1 at once, while Unity's keyboard axes move toward these values over
        /// time; any axis other than the two named gives 0 here, while Unity throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axis)
        {
            if (axis == "Horizontal") return Pair("right", "d") - Pair("left", "a");
            if (axis == "Vertical") return Pair("up", "w") - Pair("down", "s");
            return 0;
        }
        static float Pair(string a, string b) { return GetKey(a) || GetKey(b) ? 1 : 0; }

        /// <summary>OnMouseEnter/Over/Exit/Down/Up, from a ray through the mouse position: the first
        /// camera whose ray hits a collider, the main camera last.</summary>
        internal static void MouseMessages()
        {
            Camera main = Camera.main;
            GameObject now = null;
            foreach (Camera cam in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>())
                .Where(c => c.enabled).OrderBy(c => c == main))
            {
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(mousePosition), out hit, cam.farClipPlane, true)) { now = hit.collider.gameObject; break; }
            }
            if (hover != null && hover != now) Engine.SendToObject(hover, "OnMouseExit");
            if (now != null && hover != now) Engine.SendToObject(now, "OnMouseEnter");
            hover = now;
            if (now != null) Engine.SendToObject(now, "OnMouseOver");
            if (GetMouseButtonDown(0) && now != null) { pressed = now; Engine.SendToObject(now, "OnMouseDown"); }
            if (GetMouseButtonUp(0) && pressed != null)
            {
                GameObject up = pressed;
                pressed = null;
                Engine.SendToObject(up, "OnMouseUp");
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here so the host can pick the screen size; in Unity both are read-only.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 100;
        public bool orthographic;
        public Color backgroundColor = Color.black;
        public RenderTexture targetTexture;
        float fixedAspect;
        public float aspect { get { return fixedAspect > 0 ? fixedAspect : (float)Screen.width / Screen.height; } set { fixedAspect = value; } }

        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }
        public static Camera mainCamera { get { return main; } }

        float HalfHeight(float depth) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth; }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeight(v.z);
            Vector3 local = new Vector3((v.x * 2 - 1) * hh * aspect, (v.y * 2 - 1) * hh, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float hh = HalfHeight(local.z);
            if (hh == 0) hh = 1e-6f;
            float vx = local.x / (hh * aspect) / 2 + 0.5f, vy = local.y / hh / 2 + 0.5f;
            return new Vector3(vx * Screen.width, vy * Screen.height, local.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
        }
    }
}
