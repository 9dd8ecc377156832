// Stand-in for Unity's rendering types (UnityEngine: Texture2D, Sprite, Material, Shader, Renderer,
// GUI, GUIUtility). Nothing is drawn; what the game sets is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    /// <summary>Keeps the properties set on it by name.</summary>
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
        public float GetFloat(string n) { object v; return properties.TryGetValue(n, out v) && v is float ? (float)v : 0f; }
        public void SetTexture(string n, Texture t) { properties[n] = t; }
        public Texture GetTexture(string n) { object v; return properties.TryGetValue(n, out v) ? v as Texture : null; }
        public bool HasProperty(string n) { return properties.ContainsKey(n); }
    }

    /// <summary>Like Unity, reading material gives this renderer its own copy of the shared one.</summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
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
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }
}
