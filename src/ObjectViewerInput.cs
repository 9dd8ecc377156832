using UnityEngine;
using TouchGesture;

/// <summary>
/// The viewer's touches. A tap on the closed viewer sends it clickAction. On the open viewer a
/// sideways drag swipes (the items follow the finger), a tap on the central item acts on it and,
/// with retractOnAct, closes the viewer; a tap elsewhere closes it.
/// </summary>
public class ObjectViewerInput : InputController, ITouchGesture, DragGesture.IDragGesture {
	public bool retractOnAct = true;
	public bool swipeEnabled = true;
	/// <summary>
	/// Set when the central item was acted on since the viewer opened.
	/// </summary>
	[HideInInspector]
	public bool act;
	/// <summary>
	/// Set while the viewer moves its items; touches are ignored.
	/// </summary>
	[HideInInspector]
	public bool blocked;

	/// <summary>
	/// Shorter drags, in pixels, are not swipes.
	/// </summary>
	protected const float minimumSwipe = 20;

	protected ObjectViewer viewer;
	protected Rect zoom;
	protected Vector2 lastPosition;
	protected DropAreaRect area;
	protected Rect ownArea;
	protected bool zoomed;

	protected void Awake() {
		viewer = GetComponent<ObjectViewer>();
	}

	/// <summary>
	/// Takes the screen rect of the central item where it is shown now. While the input is on,
	/// the whole screen is its touch area; its own area comes back when the input goes off.
	/// </summary>
	public void setZoom() {
		Bounds bounds = viewer.objectsToExpand.list[viewer.centralObject].bounds;
		Vector3 a = viewer.expansionCamera.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.min.y, bounds.center.z));
		Vector3 b = viewer.expansionCamera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.max.y, bounds.center.z));
		zoom = new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		if (!enabled)
			return;
		if (area == null)
			area = GetComponent<DropAreaRect>();
		if (area == null)
			area = gameObject.AddComponent<DropAreaRect>();
		if (!zoomed)
			ownArea = area.rect;
		zoomed = true;
		area.rect = new Rect(0, 0, Screen.width, Screen.height);
	}

	protected void OnDisable() {
		if (zoomed)
			area.rect = ownArea;
		zoomed = false;
	}

	void DragGesture.IDragGesture.drag(DragGesture.DragInfo info) {
		lastPosition = info.endPos;
		if (!info.stop || blocked || !swipeEnabled || !viewer.expanded)
			return;
		Vector2 d = info.endPos - info.startPos;
		if (Mathf.Abs(d.x) > minimumSwipe && Mathf.Abs(d.x) > Mathf.Abs(d.y))
			viewer.swipe(d.x < 0 ? ObjectViewer.Swipe.Left : ObjectViewer.Swipe.Right, viewer.expansionTime);
	}

	void ITouchGesture.act() {
		if (!viewer.expanded) {
			SendMessage("clickAction", SendMessageOptions.DontRequireReceiver);
			return;
		}
		if (blocked)
			return;
		if (zoom.Contains(lastPosition)) {
			act = true;
			if (!retractOnAct)
				return;
		}
		viewer.retract();
	}
}
