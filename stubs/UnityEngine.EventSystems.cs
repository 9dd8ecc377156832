// Stand-in for Unity's UI event system (UnityEngine.EventSystems: UIBehaviour, EventSystem,
// pointer event data and handler interfaces) and RectTransformUtility (UnityEngine), which maps
// between screen points and RectTransforms. There is no input module: the host or a test calls a
// handler (OnPointerClick, OnDrag, ...) with the PointerEventData it makes, as the event system would.

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components; the engine calls these messages as on any MonoBehaviour.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { UnityEngine.UI.CanvasUpdate.Hook(); }

        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        /// <summary>Sent by the canvas update when the RectTransform's size has changed.</summary>
        protected virtual void OnRectTransformDimensionsChange() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>Keeps the selected object; Selectable.Select goes through the current one.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        protected override void OnEnable() { base.OnEnable(); if (current == null) current = this; }
        protected override void OnDisable() { if (current == this) current = null; base.OnDisable(); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }
        /// <summary>Movement since the last event, in pixels.</summary>
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        /// <summary>The camera of the canvas pressed; null for a screen-space overlay canvas.</summary>
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
}

namespace UnityEngine
{
    /// <summary>
    /// Screen points against RectTransforms. A null camera is a screen-space overlay canvas, whose
    /// world units are screen pixels; otherwise the camera's projection is used.
    /// </summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        /// <summary>Where the ray through the screen point meets the rectangle's plane, in its local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin, direction;
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, rect.position.z - 1); direction = Vector3.forward; }
            else { var ray = cam.ScreenPointToRay(screenPoint); origin = ray.origin; direction = ray.direction; }
            var normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(direction, normal);
            if (Mathf.Abs(along) < 1e-6f) return false;
            float distance = Vector3.Dot(rect.position - origin, normal) / along;
            if (cam != null && distance < 0) return false;
            localPoint = rect.InverseTransformPoint(origin + direction * distance);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        /// <summary>The rect in the RectTransform's own space; canvases here are not pixel perfect, so nothing is snapped.</summary>
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
    }
}
