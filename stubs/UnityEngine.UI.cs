// Stand-in for Unity's UI (UnityEngine.UI: graphics, Button, Toggle, ToggleGroup, InputField,
// layout groups and LayoutRebuilder; UnityEngine: Canvas, CanvasGroup, CanvasRenderer, RectOffset). Nothing is
// drawn. After LateUpdate the canvas update sizes root canvases to the screen, sends
// OnRectTransformDimensionsChange, lays out the layout groups marked for rebuild and updates
// the TextMeshPro texts that changed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    /// <summary>
    /// A screen-space overlay canvas: a root canvas covers the screen, one world unit per pixel
    /// divided by scaleFactor. A MonoBehaviour here (a Behaviour in Unity) so that it is placed as
    /// soon as it wakes.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : MonoBehaviour
    {
        float scale = 1f;

        public Canvas() { UI.CanvasUpdate.Hook(); }

        public float scaleFactor { get { return scale; } set { scale = value; Place(); } }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public Canvas rootCanvas { get { var all = GetComponentsInParent<Canvas>(true); return all.Length > 0 ? all[all.Length - 1] : this; } }
        internal bool isRootCanvas { get { return rootCanvas == this; } }

        void Awake() { Place(); }
        void OnEnable() { Place(); }

        /// <summary>Sizes and places a root canvas over the screen.</summary>
        internal void Place()
        {
            var rt = transform as RectTransform;
            if (rt == null || !isRootCanvas || scale <= 0) return;
            var size = new Vector2(Screen.width / scale, Screen.height / scale);
            if (rt.anchorMin != Vector2.zero || rt.anchorMax != Vector2.zero) { rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero; }
            if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            if (rt.localScale != Vector3.one * scale) rt.localScale = Vector3.one * scale;
            var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            if (rt.position != center) rt.position = center;
        }
    }

    /// <summary>Keeps its values; a change is broadcast as OnCanvasGroupChanged to the group's objects.</summary>
    /// <summary>A graphic's alpha on its canvas; a cross-fade reaches its target after its duration.</summary>
    public class CanvasRenderer : Component
    {
        float from = 1f, to = 1f, start, duration;
        bool unscaled;

        float now { get { return unscaled ? Time.unscaledTime : Time.time; } }

        public float GetAlpha() { return now - start >= duration ? to : Mathf.Lerp(from, to, (now - start) / duration); }

        public void SetAlpha(float alpha) { from = to = alpha; duration = 0; }

        internal void Fade(float alpha, float time, bool ignoreTimeScale)
        {
            from = GetAlpha();
            to = alpha;
            unscaled = ignoreTimeScale;
            start = now;
            duration = time;
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { value = Mathf.Clamp01(value); if (m_Alpha != value) { m_Alpha = value; Changed(); } } }
        public bool interactable { get { return m_Interactable; } set { if (m_Interactable != value) { m_Interactable = value; Changed(); } } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { if (m_BlocksRaycasts != value) { m_BlocksRaycasts = value; Changed(); } } }

        void Changed() { if (gameObject.activeInHierarchy) gameObject.BroadcastMessage("OnCanvasGroupChanged", SendMessageOptions.DontRequireReceiver); }
    }
}

namespace UnityEngine.UI
{
    // ---------------------------------------------------------------- graphics

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

        /// <summary>Fades the canvas renderer's alpha over duration and leaves color as it is.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.Fade(alpha, duration, ignoreTimeScale); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        Sprite overriding;

        /// <summary>Shown instead of sprite when set; reads back the sprite shown.</summary>
        public Sprite overrideSprite { get { return overriding != null ? overriding : sprite; } set { overriding = value; } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    // ---------------------------------------------------------------- selectables

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>Interactable, and no CanvasGroup on it or above it turns interaction off.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        /// <summary>Makes this the current event system's selected object; without an event system nothing happens.</summary>
        public void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click runs onClick when the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get { return m_Group; }
            set { Leave(); m_Group = value; Join(); }
        }

        /// <summary>
        /// A change runs onValueChanged. In an active group, turning on turns the others off, and the
        /// last one on stays on (and reports true again) unless the group allows switching off.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (InActiveGroup && (m_IsOn || (!m_Group.AnyOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.TurnOthersOff(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        bool InActiveGroup { get { return m_Group != null && m_Group.isActiveAndEnabled && IsActive(); } }

        void Join()
        {
            if (m_Group == null || !IsActive()) return;
            m_Group.Register(this);
            if (m_IsOn) m_Group.TurnOthersOff(this);
        }
        void Leave() { if (m_Group != null) m_Group.Unregister(this); }

        protected override void OnEnable() { base.OnEnable(); Join(); }
        protected override void OnDisable() { Leave(); base.OnDisable(); }

        /// <summary>A click flips isOn when the toggle is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>Keeps at most one of its active toggles on; with allowSwitchOff false, exactly one once it starts.</summary>
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) { toggles.Remove(t); }
        internal bool AnyOn() { return toggles.Any(t => t.isOn); }
        internal void TurnOthersOff(Toggle on)
        {
            foreach (var t in toggles.ToArray()) if (t != on) t.isOn = false;
        }

        protected override void OnEnable() { base.OnEnable(); EnsureOneOn(); }
        protected override void Start() { base.Start(); EnsureOneOn(); }

        void EnsureOneOn()
        {
            if (!isActiveAndEnabled) return;
            if (!allowSwitchOff && toggles.Count > 0 && !AnyOn()) toggles[0].isOn = true;
            var on = toggles.FirstOrDefault(t => t.isOn);
            if (on != null) TurnOthersOff(on);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>Run with the text when editing ends; the host or a test invokes it for the user.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>A change runs onValueChanged with the new text.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    // ---------------------------------------------------------------- layout

    /// <summary>
    /// Lays out the active RectTransform children. Children are placed from the upper-left corner
    /// inside the padding, anchored to it; each rebuild runs CalculateLayoutInputHorizontal,
    /// SetLayoutHorizontal, CalculateLayoutInputVertical, SetLayoutVertical.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        readonly List<RectTransform> children = new List<RectTransform>();
        Vector2 totalMin, totalPreferred;

        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>The active RectTransform children, in sibling order, as of the last CalculateLayoutInputHorizontal.</summary>
        protected List<RectTransform> rectChildren { get { return children; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            children.Clear();
            foreach (Transform c in transform)
            {
                var rt = c as RectTransform;
                if (rt != null && c.gameObject.activeInHierarchy) children.Add(rt);
            }
        }
        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        internal void SetLayoutInputForAxis(float min, float preferred, int axis) { totalMin[axis] = min; totalPreferred[axis] = preferred; }

        /// <summary>Anchors the child to the upper-left on that axis and puts its near edge pos inside from it.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            float size = rect.sizeDelta[axis];
            var min = rect.anchorMin; var max = rect.anchorMax;
            min[axis] = max[axis] = axis == 0 ? 0f : 1f;
            rect.anchorMin = min; rect.anchorMax = max;
            var p = rect.anchoredPosition;
            p[axis] = axis == 0 ? pos + size * rect.pivot.x : -pos - size * (1 - rect.pivot.y);
            rect.anchoredPosition = p;
        }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            var s = rect.sizeDelta;
            s[axis] = size;
            rect.sizeDelta = s;
            SetChildAlongAxis(rect, axis, pos);
        }

        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { base.OnRectTransformDimensionsChange(); SetDirty(); }
        protected virtual void OnTransformChildrenChanged() { SetDirty(); }
    }

    /// <summary>Stacks the children, each keeping its own size, along one axis inside the padding.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        static bool Stacking(int axis, bool isVertical) { return (axis == 1) == isVertical; }
        float Padding(int axis) { return axis == 0 ? padding.horizontal : padding.vertical; }
        float StartOffset(int axis) { return axis == 0 ? padding.left : padding.top; }

        /// <summary>Records the group's size along the axis: the children's sizes summed (stacking axis) or their largest (other axis), plus padding.</summary>
        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float total = 0;
            foreach (var c in rectChildren)
            {
                float size = c.sizeDelta[axis];
                total = Stacking(axis, isVertical) ? total + size : Mathf.Max(total, size);
            }
            SetLayoutInputForAxis(total + Padding(axis), total + Padding(axis), axis);
        }

        /// <summary>Places the children one after the other on the stacking axis, and at the padding on the other.</summary>
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float pos = StartOffset(axis);
            foreach (var c in rectChildren)
            {
                SetChildAlongAxis(c, axis, pos);
                if (Stacking(axis, isVertical)) pos += c.sizeDelta[axis];
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    /// <summary>Sizes every child to cellSize and fills rows left to right, top to bottom.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { if (m_CellSize != value) { m_CellSize = value; SetDirty(); } } }
        public Constraint constraint { get { return m_Constraint; } set { if (m_Constraint != value) { m_Constraint = value; SetDirty(); } } }
        public int constraintCount { get { return m_ConstraintCount; } set { value = Mathf.Max(1, value); if (m_ConstraintCount != value) { m_ConstraintCount = value; SetDirty(); } } }

        /// <summary>Columns: the constraint's count, or as many cells as fit the width inside the padding.</summary>
        int Columns()
        {
            int n = Mathf.Max(1, rectChildren.Count);
            switch (m_Constraint)
            {
                case Constraint.FixedColumnCount: return m_ConstraintCount;
                case Constraint.FixedRowCount: return Mathf.CeilToInt(n / (float)m_ConstraintCount - 0.001f);
                default:
                    float width = rectTransform.rect.width - padding.horizontal;
                    return m_CellSize.x > 0 ? Mathf.Clamp(Mathf.FloorToInt(width / m_CellSize.x + 0.001f), 1, n) : n;
            }
        }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            float w = padding.horizontal + Mathf.Min(Columns(), rectChildren.Count) * m_CellSize.x;
            SetLayoutInputForAxis(w, w, 0);
        }
        public override void CalculateLayoutInputVertical()
        {
            int rows = rectChildren.Count == 0 ? 0 : Mathf.CeilToInt(rectChildren.Count / (float)Columns() - 0.001f);
            float h = padding.vertical + rows * m_CellSize.y;
            SetLayoutInputForAxis(h, h, 1);
        }
        public override void SetLayoutHorizontal() { SetCells(0); }
        public override void SetLayoutVertical() { SetCells(1); }

        void SetCells(int axis)
        {
            int columns = Columns();
            for (int i = 0; i < rectChildren.Count; i++)
            {
                int cell = axis == 0 ? i % columns : i / columns;
                float start = axis == 0 ? padding.left : padding.top;
                SetChildAlongAxis(rectChildren[i], axis, start + cell * m_CellSize[axis], m_CellSize[axis]);
            }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays out the topmost layout group above the rect (or the rect's own) at the next canvas update.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            CanvasUpdate.Hook();
            if (rect == null) return;
            var root = rect;
            for (var p = rect.parent as RectTransform; p != null && HasLayout(p); p = p.parent as RectTransform) root = p;
            if (root == rect && !HasLayout(rect)) return;
            CanvasUpdate.QueueLayout(root);
        }

        /// <summary>Lays out the rect and everything under it now.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null || !layoutRoot.gameObject.activeInHierarchy) return;
            Calculate(layoutRoot, false);
            Set(layoutRoot, false);
            Calculate(layoutRoot, true);
            Set(layoutRoot, true);
        }

        static bool HasLayout(Transform t) { return t.GetComponents<LayoutGroup>().Any(g => g.IsActive()); }

        /// <summary>Children before parents, since a group's size comes from its children.</summary>
        static void Calculate(Transform t, bool vertical)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Transform c in t) Calculate(c, vertical);
            foreach (var g in t.GetComponents<LayoutGroup>())
                if (g.IsActive()) { if (vertical) g.CalculateLayoutInputVertical(); else g.CalculateLayoutInputHorizontal(); }
        }

        /// <summary>Parents before children, since a parent sizes its children before they lay out theirs.</summary>
        static void Set(Transform t, bool vertical)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var g in t.GetComponents<LayoutGroup>())
                if (g.IsActive()) { if (vertical) g.SetLayoutVertical(); else g.SetLayoutHorizontal(); }
            foreach (Transform c in t) Set(c, vertical);
        }
    }

    // ---------------------------------------------------------------- canvas update

    /// <summary>What Unity does for the UI after LateUpdate, before the frame is drawn.</summary>
    internal static class CanvasUpdate
    {
        static bool hooked;
        static readonly List<RectTransform> layoutQueue = new List<RectTransform>();
        static readonly Dictionary<RectTransform, Vector2> sizes = new Dictionary<RectTransform, Vector2>(ReferenceEqualityComparer.Instance);
        internal static readonly HashSet<TMPro.TMP_Text> changedTexts = new HashSet<TMPro.TMP_Text>(ReferenceEqualityComparer.Instance);

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.WillRenderCanvases += Run;
            Engine.ResetStatics += () => { layoutQueue.Clear(); sizes.Clear(); changedTexts.Clear(); EventSystem.current = null; };
        }

        internal static void QueueLayout(RectTransform root) { if (!layoutQueue.Contains(root)) layoutQueue.Add(root); }

        static void PlaceCanvases()
        {
            foreach (Canvas c in Engine.FindObjects(typeof(Canvas))) if (c.isActiveAndEnabled) c.Place();
        }

        static void Run()
        {
            PlaceCanvases();
            for (int pass = 0; pass < 4; pass++)
            {
                bool resized = SendDimensionChanges();
                if (!resized && layoutQueue.Count == 0) break;
                var roots = layoutQueue.ToArray();
                layoutQueue.Clear();
                foreach (var r in roots)
                {
                    try { LayoutRebuilder.ForceRebuildLayoutImmediate(r); }
                    catch (Exception e) { Engine.LogException(e); }
                }
            }
            foreach (var t in changedTexts.ToArray())
            {
                if (t.destroyed) changedTexts.Remove(t);
                else if (t.isActiveAndEnabled) t.GenerateMesh();
            }
        }

        /// <summary>
        /// Sends OnRectTransformDimensionsChange to the objects under a canvas whose rect size is
        /// new or differs from the last update. Returns whether any was sent.
        /// </summary>
        static bool SendDimensionChanges()
        {
            foreach (var k in sizes.Keys.Where(k => k.destroyed).ToArray()) sizes.Remove(k);
            bool any = false;
            foreach (var g in Engine.AllObjects())
            {
                var rt = g.transform as RectTransform;
                if (rt == null || !g.activeInHierarchy || g.GetComponentInParent<Canvas>() == null) continue;
                var size = rt.rect.size;
                Vector2 old;
                if (sizes.TryGetValue(rt, out old) && old == size) continue;
                sizes[rt] = size;
                any = true;
                g.SendMessage("OnRectTransformDimensionsChange", SendMessageOptions.DontRequireReceiver);
            }
            return any;
        }
    }
}
