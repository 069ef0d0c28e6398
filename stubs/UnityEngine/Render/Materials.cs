// Stands in for UnityEngine Renderer/MeshRenderer, Material, Shader, Texture, Texture2D, Sprite, Mesh, MeshFilter, TextMesh and
// RenderSettings: state holders that keep what the code sets; Texture2D keeps real pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>Every shader name is known here.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Properties ("_Color", "_MainTex"...) kept in a dictionary.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> props;
        internal Renderer owner;
        public Shader shader;

        /// <summary>Non-Unity: a blank material (for placeholders).</summary>
        public Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; props = new Dictionary<string, object>(); }
        public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : default;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? v as Texture : null;
        public void SetTextureOffset(string n, Vector2 o) => props[n + "_ST.offset"] = o;
        public Vector2 GetTextureOffset(string n) => props.TryGetValue(n + "_ST.offset", out var v) ? (Vector2)v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }

        /// <summary>As in Unity, reading gives this renderer its own copy ("... (Instance)") of the shared material.</summary>
        public Material material
        {
            get { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; return Own(0); }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < sharedMaterials.Length; i++) Own(i); return (Material[])sharedMaterials.Clone(); }
            set => sharedMaterials = (Material[])value.Clone();
        }

        Material Own(int i)
        {
            var m = sharedMaterials[i];
            if (m == null) m = new Material { name = "Default-Material" };
            else if (m.owner != this) m = new Material(m) { name = m.name + " (Instance)" };
            m.owner = this;
            return sharedMaterials[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    /// <summary>Real pixels; coordinates outside the texture repeat (Unity's default wrap mode).</summary>
    public class Texture2D : Texture
    {
        readonly int w, h;
        readonly Color[] pixels;
        public TextureFormat format { get; }

        /// <summary>Non-Unity: a blank 1x1 texture (for placeholders).</summary>
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = w = width; this.height = h = height; format = textureFormat;
            pixels = new Color[Math.Max(0, width * height)];
        }

        int Index(int x, int y) => ((y % h) + h) % h * w + ((x % w) + w) % w;
        public void SetPixel(int x, int y, Color c) { if (pixels.Length > 0) pixels[Index(x, y)] = c; }
        public Color GetPixel(int x, int y) => pixels.Length > 0 ? pixels[Index(x, y)] : default;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        /// <summary>Uploads to the GPU in Unity; the pixels here are already live.</summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    /// <summary>Keeps vertices, triangles and normals; bounds follow the vertices.</summary>
    public class Mesh : Object
    {
        readonly List<Vector3> verts = new List<Vector3>();
        readonly List<int> tris = new List<int>();

        public int vertexCount => verts.Count;
        public Vector3[] vertices { get => verts.ToArray(); set => SetVertices(new List<Vector3>(value)); }
        public int[] triangles { get => tris.ToArray(); set => SetTriangles(new List<int>(value), 0); }
        public void SetVertices(List<Vector3> v) { verts.Clear(); verts.AddRange(v); }
        /// <summary>One submesh; like Unity, indices past the vertex count are refused with an error.</summary>
        public void SetTriangles(List<int> t, int submesh)
        {
            foreach (var i in t)
                if (i < 0 || i >= verts.Count) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return; }
            tris.Clear(); tris.AddRange(t);
        }
        /// <summary>Empty until RecalculateNormals, as for a Unity mesh built from vertices and triangles.</summary>
        public Vector3[] normals { get; private set; } = new Vector3[0];
        /// <summary>Each vertex gets the normalized sum of the face normals of the triangles using it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Count];
            for (int i = 0; i + 2 < tris.Count; i += 3)
            {
                Vector3 f = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]).normalized;
                n[tris[i]] += f; n[tris[i + 1]] += f; n[tris[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
        public Bounds bounds
        {
            get
            {
                if (verts.Count == 0) return default;
                var b = new Bounds(verts[0], Vector3.zero);
                foreach (var v in verts) b.Encapsulate(v);
                return b;
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public static class RenderSettings
    {
        public static bool fog;
    }
}
