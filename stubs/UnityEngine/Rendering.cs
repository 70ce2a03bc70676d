// Stand-in for the Unity engine (plain, written for this project): renderers, materials, shaders, textures, meshes, lights, text meshes, render settings and gizmos; these hold their values and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public enum PrimitiveType { Sphere }

    public enum ScaleMode { ScaleToFit }

    public enum RenderTextureFormat { ARGB32 }

    // Arrays held here are replaced, never changed in place, so a copy made by Instantiate
    // (which copies the fields) never shares changes with its original.
    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;

        Material[] shared = new Material[0];
        // The copies this renderer made of its shared materials, slot by slot; a slot counts as
        // this renderer's own while it is the very material in the same slot of `shared`.
        Material[] own = new Material[0];

        Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                Material[] s = (Material[])shared.Clone();
                if (s.Length == 0) s = new Material[1];
                s[0] = value;
                shared = s;
            }
        }

        Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // The first read gives this renderer its own copy of the shared material; later reads
        // give that same copy back. Setting it puts the given material in the shared slot.
        public Material material
        {
            get
            {
                if (shared.Length == 0 || shared[0] == null) return null;
                MakeOwn(0);
                return shared[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) MakeOwn(i);
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        void MakeOwn(int slot)
        {
            Material m = shared[slot];
            if (m == null) return;
            if (slot < own.Length && ReferenceEquals(own[slot], m)) return;
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            Material[] s = (Material[])shared.Clone();
            s[slot] = copy;
            Material[] o = new Material[s.Length];
            for (int i = 0; i < o.Length && i < own.Length; i++) o[i] = own[i];
            o[slot] = copy;
            shared = s;
            own = o;
        }

        // Centred on the object with the size of its scale, or, when a MeshFilter holds a mesh,
        // that mesh's bounds scaled and placed by the transform (rotation is not taken into account).
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.localScale;
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, scale);
                Bounds local = mesh.bounds;
                Vector3 size = new Vector3(local.size.x * scale.x, local.size.y * scale.y, local.size.z * scale.z);
                return new Bounds(transform.TransformPoint(local.center), size);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;

        float widthStart = 1, widthEnd = 1;
        Color colorStart = Color.white, colorEnd = Color.white;
        Vector3[] points = new Vector3[2];

        public void SetWidth(float start, float end) { widthStart = start; widthEnd = end; }
        public void SetColors(Color start, Color end) { colorStart = start; colorEnd = end; }

        public void SetVertexCount(int count)
        {
            if (count < 0) count = 0;
            Vector3[] p = new Vector3[count];
            for (int i = 0; i < count && i < points.Length; i++) p[i] = points[i];
            points = p;
        }

        // An index outside the vertex count is ignored.
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) return;
            Vector3[] p = (Vector3[])points.Clone();
            p[index] = position;
            points = p;
        }

        // Read only by the tests: the stored vertex count and positions.
        public int vertexCount { get { return points.Length; } }
        public Vector3[] positions { get { return (Vector3[])points.Clone(); } }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public float startWidth = 1;
        public float endWidth = 1;
    }

    public class Shader : Object
    {
        internal Shader() { }

        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = new Vector2(0, 0);
        public Vector2 mainTextureScale = new Vector2(1, 1);

        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string propertyName, Color value)
        {
            // Replaced rather than changed in place (see Renderer).
            Dictionary<string, Color> c = new Dictionary<string, Color>(colors);
            c[propertyName] = value;
            colors = c;
        }

        // Unset: white for the main and tint colours, black for the rest.
        public Color GetColor(string propertyName)
        {
            Color c;
            if (colors.TryGetValue(propertyName, out c)) return c;
            if (propertyName == "_Color" || propertyName == "_TintColor" || propertyName == "_MainColor") return Color.white;
            return Color.black;
        }

        public bool HasProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "_Color":
                case "_TintColor":
                case "_Emission":
                case "_SpecColor":
                case "_MainColor":
                    return true;
            }
            return colors.ContainsKey(propertyName);
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;

        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            Color[] p = (Color[])pixels.Clone();
            for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
            pixels = p;
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        int depth;
        RenderTextureFormat format;
        bool released;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public void Release() { released = true; }
    }

    public struct BoneWeight
    {
        public int boneIndex0;
        public float weight0;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        bool boundsSet;
        Bounds setBounds;

        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color32[] colors32 = new Color32[0];
        public int[] triangles = new int[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Matrix4x4[] bindposes = new Matrix4x4[0];

        public Mesh() { }

        // Setting the vertices drops bounds set by hand, so the bounds follow the new vertices.
        public Vector3[] vertices
        {
            get { return verts; }
            set { verts = value ?? new Vector3[0]; boundsSet = false; }
        }

        public Bounds bounds
        {
            get
            {
                if (boundsSet) return setBounds;
                if (verts.Length == 0) return new Bounds(new Vector3(0, 0, 0), new Vector3(0, 0, 0));
                Vector3 min = verts[0], max = verts[0];
                foreach (Vector3 v in verts)
                {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
            set { setBounds = value; boundsSet = true; }
        }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name,
                verts = (Vector3[])verts.Clone(),
                boundsSet = boundsSet,
                setBounds = setBounds,
                normals = (Vector3[])normals.Clone(),
                uv = (Vector2[])uv.Clone(),
                colors32 = (Color32[])colors32.Clone(),
                triangles = (int[])triangles.Clone(),
                boneWeights = (BoneWeight[])boneWeights.Clone(),
                bindposes = (Matrix4x4[])bindposes.Clone(),
            };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        // The mesh this filter made or was given through `mesh`; while it is the shared mesh,
        // `mesh` hands it back without copying.
        Mesh own;

        // The first read gives this filter its own copy of the shared mesh (a new empty mesh
        // when there is none); a mesh set here is taken as the filter's own.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh();
                else if (!ReferenceEquals(own, sharedMesh)) sharedMesh = sharedMesh.Copy();
                own = sharedMesh;
                return sharedMesh;
            }
            set { sharedMesh = value; own = value; }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float range = 10;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public class RenderSettings : Object
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
        public static float fogStartDistance = 0;
        public static float fogEndDistance = 300;
    }

    public class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
