// Stand-in for TextMeshPro (TMPro: TMP_Text, TextMeshPro, TextMeshProUGUI). Text, color and font
// sizes are kept. A change sets havePropertiesChanged until the text is regenerated, by
// ForceMeshUpdate or by the canvas update after LateUpdate; with enableAutoSizing, regenerating
// estimates the largest font size in [fontSizeMin, fontSizeMax] at which the text fits its rect.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>Concrete here (abstract in TMP), so that [RequireComponent(typeof(TMP_Text))] can add one.</summary>
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        [SerializeField] float m_fontSize = 36;
        [SerializeField] float m_fontSizeMin = 18;
        [SerializeField] float m_fontSizeMax = 72;
        [SerializeField] bool m_enableAutoSizing;
        bool changed = true;

        public string text { get { return m_text; } set { value = value ?? ""; if (m_text != value) { m_text = value; Changed(); } } }
        public override Color color { get { return base.color; } set { if (base.color != value) { base.color = value; Changed(); } } }
        /// <summary>The size in use: the one set, or with auto-sizing the one found when the text was last regenerated.</summary>
        public float fontSize { get { return m_fontSize; } set { if (m_fontSize != value) { m_fontSize = value; Changed(); } } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { if (m_fontSizeMin != value) { m_fontSizeMin = value; Changed(); } } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { if (m_fontSizeMax != value) { m_fontSizeMax = value; Changed(); } } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { if (m_enableAutoSizing != value) { m_enableAutoSizing = value; Changed(); } } }
        /// <summary>True from a change until the text is regenerated.</summary>
        public bool havePropertiesChanged { get { return changed; } }

        /// <summary>Regenerates the text now.</summary>
        public void ForceMeshUpdate() { GenerateMesh(); }

        protected override void OnEnable() { base.OnEnable(); Changed(); }
        protected override void OnRectTransformDimensionsChange() { base.OnRectTransformDimensionsChange(); Changed(); }

        void Changed()
        {
            changed = true;
            CanvasUpdate.changedTexts.Add(this);
        }

        internal void GenerateMesh()
        {
            if (m_enableAutoSizing) m_fontSize = FitSize();
            changed = false;
            CanvasUpdate.changedTexts.Remove(this);
        }

        /// <summary>Binary search for the largest size in [min, max] that fits (fitting only gets easier as the size shrinks).</summary>
        float FitSize()
        {
            float lo = m_fontSizeMin, hi = Mathf.Max(m_fontSizeMin, m_fontSizeMax);
            var rt = transform as RectTransform;
            var area = rt != null ? rt.rect.size : new Vector2(float.MaxValue, float.MaxValue);
            var plain = Regex.Replace(m_text, "<[^>]*>", "");
            if (Fits(plain, hi, area)) return hi;
            for (int i = 0; i < 24; i++)
            {
                float mid = (lo + hi) / 2;
                if (Fits(plain, mid, area)) lo = mid; else hi = mid;
            }
            return lo;
        }

        /// <summary>The estimate: each character is half the size wide, lines wrap at the rect's width and are 1.2 times the size tall.</summary>
        static bool Fits(string plain, float size, Vector2 area)
        {
            if (size <= 0 || plain.Length == 0) return true;
            if (area.x <= 0 || area.y <= 0) return false;
            int lines = 0;
            foreach (var line in plain.Split('\n'))
                lines += Mathf.Max(1, Mathf.CeilToInt(line.Length * 0.5f * size / area.x - 1e-4f));
            return lines * 1.2f * size <= area.y + 1e-4f;
        }
    }

    /// <summary>A text in the 3D world.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>A text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}
