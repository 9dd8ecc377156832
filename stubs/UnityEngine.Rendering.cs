// Stand-in for Unity's rendering types (UnityEngine: Texture2D, Sprite, Material, Shader, Renderer,
// MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, MeshFilter, Mesh, TextMesh, Font, GUITexture, Light,
// LightmapSettings, DynamicGI, GUI, GUIStyle, Event, GUIUtility). Nothing is drawn; what the game
// sets is kept. Bounds and screen rects are computed from transforms; each frame the renderers in
// Camera.main's view are marked visible (OnBecameVisible/OnBecameInvisible) and OnGUI is called.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from PNG or JPEG data; other data leaves an 8x8 texture and gives false.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (data == null || !(PngSize(data, out w, out h) || JpegSize(data, out w, out h)))
            {
                width = height = 8;
                return false;
            }
            width = w; height = h;
            return true;
        }

        static int BigEndian(byte[] d, int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = v << 8 | d[i + k]; return v; }

        static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G') return false;
            w = BigEndian(d, 16, 4); h = BigEndian(d, 20, 4);
            return true;
        }

        static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) return false;
                int marker = d[i + 1];
                if (marker == 0xFF) { i++; continue; }
                // Start-of-frame markers hold the size; C4, C8 and CC are other tables.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = BigEndian(d, i + 5, 2); w = BigEndian(d, i + 7, 2);
                    return true;
                }
                i += 2 + BigEndian(d, i + 2, 2);
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        Vector2 normalizedPivot;
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public float pixelsPerUnit { get; internal set; }
        /// <summary>In pixels from the rect's corner, as Unity gives it.</summary>
        public Vector2 pivot { get { return Vector2.Scale(normalizedPivot, rect.size); } }
        /// <summary>Local bounds in world units around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = rect.size / pixelsPerUnit;
                var center = Vector2.Scale(new Vector2(0.5f, 0.5f) - normalizedPivot, size);
                return new Bounds(center, new Vector3(size.x, size.y, 0));
            }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, normalizedPivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> idNames = new List<string>();

        /// <summary>Every shader name is found; the same name gives the same shader.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!shaders.TryGetValue(name, out s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }
        /// <summary>Ids stay the same for the whole run (they are not cleared by Engine.Reset), as games keep them in statics.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) { id = idNames.Count; ids[name] = id; idNames.Add(name); }
            return id;
        }
        internal static string IDToName(int id) { return idNames[id]; }
        internal static void Reset() { shaders.Clear(); }
    }

    /// <summary>Keeps the properties set on it by name; HasProperty tells whether one was set.</summary>
    public class Material : Object
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.properties) properties[p.Key] = p.Value; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string n, Color c) { properties[n] = c; }
        public Color GetColor(string n) { object v; return properties.TryGetValue(n, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string n, float f) { properties[n] = f; }
        public void SetFloat(int nameID, float f) { SetFloat(Shader.IDToName(nameID), f); }
        public float GetFloat(string n) { object v; return properties.TryGetValue(n, out v) && v is float ? (float)v : 0f; }
        public float GetFloat(int nameID) { return GetFloat(Shader.IDToName(nameID)); }
        public void SetTexture(string n, Texture t) { properties[n] = t; }
        public Texture GetTexture(string n) { object v; return properties.TryGetValue(n, out v) ? v as Texture : null; }
        public bool HasProperty(string n) { return properties.ContainsKey(n); }
    }

    /// <summary>
    /// Like Unity, reading material gives this renderer its own copy of the shared one. Bounds are in
    /// world space; isVisible is decided each frame from Camera.main's view.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] shared = new Material[0];
        bool instanced;
        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }
        public Material material
        {
            get { if (shared.Length == 0) return null; Instance(); return shared[0]; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]);
        }

        /// <summary>True while Camera.main sees it; updated each frame after Update.</summary>
        public bool isVisible { get; internal set; }

        public Bounds bounds { get { Transform space; var local = LocalBounds(out space); return RenderFrame.ToWorld(local, space.localToWorldMatrix); } }

        /// <summary>What it draws, in the space of the transform given back: the MeshFilter's mesh or the TextMesh's text.</summary>
        internal virtual Bounds LocalBounds(out Transform space)
        {
            space = transform;
            var filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null) return filter.sharedMesh.bounds;
            var text = GetComponent<TextMesh>();
            if (text != null) return text.LocalBounds();
            return new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones;
        public Transform rootBone;
        /// <summary>The bounds relative to rootBone (or to this transform without one).</summary>
        public Bounds localBounds;
        public bool updateWhenOffscreen;

        internal override Bounds LocalBounds(out Transform space)
        {
            space = rootBone != null ? rootBone : transform;
            return localBounds;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds LocalBounds(out Transform space)
        {
            space = transform;
            return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        bool owned;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; owned = false; } }
        /// <summary>Like Unity, reading mesh gives this filter its own copy of the shared one.</summary>
        public Mesh mesh
        {
            get
            {
                if (!owned && m_Mesh != null) { m_Mesh = m_Mesh.Copy(); owned = true; }
                return m_Mesh;
            }
            set { m_Mesh = value; owned = true; }
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }
        /// <summary>Setting vertices or triangles recalculates the bounds.</summary>
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int vertexCount { get { return verts.Length; } }
        public int[] triangles
        {
            get { return subMeshes.SelectMany(t => t).ToArray(); }
            set { subMeshes = new List<int[]> { (int[])value.Clone() }; RecalculateBounds(); }
        }
        public int subMeshCount { get { return subMeshes.Count; } }
        public int[] GetTriangles(int submesh) { return (int[])subMeshes[submesh].Clone(); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Appends each instance's vertices (moved by its matrix when useMatrices) and its sub-mesh's triangles.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            var vs = new List<Vector3>();
            var subs = new List<int[]>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                int offset = vs.Count;
                vs.AddRange(useMatrices ? c.mesh.verts.Select(v => c.transform.MultiplyPoint(v)) : c.mesh.verts);
                subs.Add(c.mesh.subMeshes[c.subMeshIndex].Select(i => i + offset).ToArray());
            }
            verts = vs.ToArray();
            subMeshes = mergeSubMeshes || subs.Count == 0 ? new List<int[]> { subs.SelectMany(t => t).ToArray() } : subs;
            RecalculateBounds();
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", verts = (Vector3[])verts.Clone(), subMeshes = subMeshes.Select(t => (int[])t.Clone()).ToList(), bounds = bounds };
        }
    }

    /// <summary>
    /// Its renderer's bounds come from the text: each character is half a line wide, a line is
    /// characterSize * fontSize / 10 units high (fontSize 0 is the font's 16), rich text tags take no room.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public bool richText = true;

        internal Bounds LocalBounds()
        {
            var shown = richText ? Regex.Replace(text ?? "", "<[^>]*>", "") : text ?? "";
            var lines = shown.Split('\n');
            float lineHeight = characterSize * (fontSize == 0 ? 16 : fontSize) / 10f;
            float w = lines.Max(l => l.Length) * lineHeight * 0.5f;
            float h = lineHeight * (1 + (lines.Length - 1) * lineSpacing);
            int a = (int)anchor;
            float x = (a % 3) == 0 ? w / 2 : (a % 3) == 1 ? 0 : -w / 2;
            float y = (a / 3) == 0 ? -h / 2 : (a / 3) == 1 ? 0 : h / 2;
            return new Bounds(new Vector3(x, y, 0), new Vector3(w, h, 0));
        }
    }

    /// <summary>A font; its default size is the importer's 16.</summary>
    public class Font : Object
    {
        public int fontSize { get { return 16; } }
    }

    /// <summary>
    /// A legacy screen-space image. Its transform's position is in viewport units; its screen rect is
    /// the transform's scale (as a fraction of the screen) around that point, grown by pixelInset.
    /// </summary>
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public Rect GetScreenRect(Camera camera = null)
        {
            var area = camera != null ? camera.pixelRect : new Rect(0, 0, Screen.width, Screen.height);
            var p = transform.position;
            var s = transform.lossyScale;
            float cx = area.x + p.x * area.width, cy = area.y + p.y * area.height;
            float hw = s.x * area.width / 2, hh = s.y * area.height / 2;
            var r = new Rect();
            r.xMin = cx - hw + pixelInset.xMin;
            r.yMin = cy - hh + pixelInset.yMin;
            r.xMax = cx + hw + pixelInset.xMax;
            r.yMax = cy + hh + pixelInset.yMax;
            return r;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public sealed class LightProbes : Object
    {
        public Vector3[] positions { get; set; } = new Vector3[0];
        public int count { get { return positions.Length; } }
    }

    public static class LightmapSettings
    {
        /// <summary>No probes are baked unless the host sets some.</summary>
        public static LightProbes lightProbes { get; set; } = new LightProbes();
        internal static void Reset() { lightProbes = new LightProbes(); }
    }

    public static class DynamicGI
    {
        static readonly Dictionary<Renderer, Color> emissive = new Dictionary<Renderer, Color>();
        public static void SetEmissive(Renderer renderer, Color color) { emissive[renderer] = color; }
        /// <summary>The stand-in's own: the emissive colour last set for the renderer (black if none).</summary>
        public static Color GetEmissive(Renderer renderer) { Color c; return emissive.TryGetValue(renderer, out c) ? c : Color.black; }
        internal static void Reset() { emissive.Clear(); }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public bool wordWrap;
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

    /// <summary>The GUI event being handled; set only while OnGUI runs (a Layout, then a Repaint, each frame).</summary>
    public class Event
    {
        public EventType type { get; set; }
        public static Event current { get; set; }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    /// <summary>The per-frame work of the rendering stand-in: visibility and OnGUI.</summary>
    internal static class RenderFrame
    {
        [ModuleInitializer]
        internal static void Hook()
        {
            // Each guarded, so a failure here does not skip the other stand-ins' AfterUpdate handlers.
            Engine.AfterUpdate += () => Guard(UpdateVisibility);
            Engine.AfterUpdate += () => Guard(RunOnGUI);
            Engine.ResetStatics += () => { Shader.Reset(); LightmapSettings.Reset(); DynamicGI.Reset(); Event.current = null; };
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Engine.LogException(e); }
        }

        internal static Bounds ToWorld(Bounds local, Matrix4x4 m)
        {
            Bounds b = new Bounds(m.MultiplyPoint(local.min), Vector3.zero);
            foreach (var c in Corners(local)) b.Encapsulate(m.MultiplyPoint(c));
            return b;
        }

        static IEnumerable<Vector3> Corners(Bounds b)
        {
            var mn = b.min; var mx = b.max;
            for (int i = 0; i < 8; i++) yield return new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z);
        }

        /// <summary>False when every corner of the box lies outside one of the camera's six view planes.</summary>
        internal static bool InView(Camera cam, Bounds b)
        {
            var inv = Quaternion.Inverse(cam.transform.rotation);
            var pos = cam.transform.position;
            var pts = Corners(b).Select(c => inv * (c - pos)).ToArray();
            float tanY = cam.orthographic ? 0 : Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad), tanX = tanY * cam.aspect;
            float hy = cam.orthographic ? cam.orthographicSize : 0, hx = hy * cam.aspect;
            Func<Func<Vector3, bool>, bool> someInside = inside => pts.Any(inside);
            return someInside(p => p.z >= cam.nearClipPlane) && someInside(p => p.z <= cam.farClipPlane)
                && someInside(p => p.x <= hx + p.z * tanX) && someInside(p => p.x >= -(hx + p.z * tanX))
                && someInside(p => p.y <= hy + p.z * tanY) && someInside(p => p.y >= -(hy + p.z * tanY));
        }

        static void UpdateVisibility()
        {
            var cam = Camera.main;
            foreach (var g in Engine.AllObjects())
            {
                bool active = g.activeInHierarchy;
                foreach (var r in g.components.OfType<Renderer>().ToArray())
                {
                    if (r.destroyed) continue;
                    bool now = active && r.enabled && cam != null && (cam.cullingMask & (1 << g.layer)) != 0 && InView(cam, r.bounds);
                    if (now == r.isVisible) continue;
                    r.isVisible = now;
                    if (active) Engine.Send(new[] { g }, now ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        static void RunOnGUI()
        {
            var targets = Engine.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            try
            {
                foreach (var type in new[] { EventType.Layout, EventType.Repaint })
                {
                    Event.current = new Event { type = type };
                    foreach (var b in targets)
                    {
                        if (b.destroyed || !b.started || !b.isActiveAndEnabled) continue;
                        GUI.color = Color.white;
                        GUI.matrix = Matrix4x4.identity;
                        Engine.Invoke(b, "OnGUI", null, false);
                    }
                }
            }
            finally { Event.current = null; }
        }
    }
}
