/*
 * Shows a list of scene objects in a full-screen viewer. On a click, the central item animates
 * from its on-screen rectangle to fill the expansion camera's view, cloned neighbours shrink in at
 * the screen edges, and swipes step through the items that pass isObjectShowed. The coroutines
 * expand(bool) and doSwipe compute end and start poses into TransformInfo arrays and interpolate
 * between them each frame, while setupText fades the overlay texts. The index helpers getCurrent,
 * getNext and getPrevious wrap around objectsToExpand.list and skip hidden items, and positioning
 * and preloading are built on them. The coroutines share centralObject, leftObject, rightObject,
 * expanded and swiping, so expand() and retract() stop every running coroutine before they start a
 * new transition.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Start fetches this required ObjectViewerInput with GetComponent and never checks it for null, so
/// the attribute is what keeps that call from failing.
/// </summary>
[RequireComponent(typeof(ObjectViewerInput))]
public class ObjectViewer : ExtendedMonoBehaviour, IBackStack {
	/// <summary>
	/// Index into objectsToExpand.list of the centred item. If it is negative at Start it becomes
	/// the last index, and each expansion moves it onto the nearest shown item through getCurrent.
	/// </summary>
	public int centralObject;
	public FullscreenPlane plane;
	public Camera referenceCamera;
	public SphereCollider reference;
	public Camera expansionCamera;
	public BarDragInfo bar;
	public GameObject receiver;
	public SequenceWait waitExpansion;
	public Transform textArea;
	public Transform textAreaStable;
	public ExtraText[] extraTexts;
	public bool expandAtStart;
	public MonoBehaviour[] enable;
	public MonoBehaviour[] disable;
	public PushableGUI[] sendEnabling;
	public BookText[] pages;
	public bool stretch;
	public GUIInfo guiInfo;
	public bool buyMode;
	public float baseFactor;
	public InputObject[] permanentInputs;
	public float referenceMultiplier = 1;
	/// <summary>
	/// Distance in front of the expansion camera's local z at which startingPosition and
	/// endingPosition place items.
	/// </summary>
	public float depth = 10;
	public float expansionTime = 0.5f;
	public bool withInput = true;
	public float rotationDepth = 100;
	public float minimumAngle = 10;
	public float maximumAngle = 20;
	/// <summary>
	/// Scale factor applied to side neighbours. It is also the fraction of an object's own width
	/// that dragDisplace shifts it sideways.
	/// </summary>
	public float rotatedResize = 0.3f;
	public bool showOtherObjects = true;
	public bool circular = true;
	public bool expandOnClick = true;
	public bool hideOtherObjectsWithOne = true;
	/// <summary>
	/// -1 turns preview preloading off: showers is never built, and load and unload return at once.
	/// A value of 0 or more keeps previews loaded across a window of 2 + this value items on each
	/// side of the centre.
	/// </summary>
	public int preloadingPower = -1;
	public bool unloadWhenFinished = true;
	public float selectedFactor = 0.7f;
	public Color selectedColor = Color.black;
	public Color baseColor = Color.white;
	/// <summary>
	/// Index the viewer is moving to during a swipe. updateCurrentInfo(true) reads it, so texts
	/// shown mid-fade already describe the incoming item.
	/// </summary>
	public int nextCentralObject {get; private set;}
	public bool expanded {get; protected set;}
	public MonoBehaviour[] behavioursToEnable;
	public Transform textAreaEmpty;
	public bool withCenter;
	public PushableGUI[] pushableGuis;
	public BuyAction coinPriceAction;
	public SyncronizeOverText coinPriceSyncronizer;
	public string baseStringMoney = "store_buy_money";
	public string baseStringCoins = "store_buy_coins";
	public bool likeIfOnlyOne;
	public bool hideWhenSelected;
	public bool alwaysHidden;
	public ReorderableListBoxCollider objectsToExpand;
	[HideInInspector]
	public bool onlyOne;
	public InputSpecialization inputToLock;
	public InputObject inputObjectToLock;
	public bool showAll;
	public bool exclusiveMode;
	public GameObject[] unactive;
	public string objectsDataString = "objects";
	public bool selectedWhenNotDraggable = true;
	public bool goneBack {get; protected set;}
	public bool unlockInput = true;
	public float showHideMaximumTime = 1.0f;
	/// <summary>
	/// Seconds since local midnight. The opening-hours check in clickAction applies only when both
	/// this value and endingTime are positive.
	/// </summary>
	public float startingTime = -1;
	public float endingTime = -1;
	[HideInInspector]
	public bool skipNextDisabling;

	protected ObjectsData objectsData;
	protected InputStack inputStack;
	protected SwapScene scene;

	public UnityEngine.Events.UnityEvent executeOnAct;
	public UnityEngine.Events.UnityEvent executeOnRetract;

	/// <summary>
	/// Refreshes currentInfo first, so the category reflects the current centralObject. It returns
	/// None when no item is shown.
	/// </summary>
	public SwipeAction.Cathegory currentCathegory() {
		updateCurrentInfo();
		if (currentInfo != null)
			return currentInfo.swipeCathegory;
		else
			return SwipeAction.Cathegory.None;
	}

	protected int currentShowed = -1;
	protected int lastCurrentObject = -1;

	/// <summary>
	/// With swipe set, the lookup uses nextCentralObject instead of centralObject. A negative index
	/// clears currentInfo. Otherwise the ObjectViewerInfo is fetched again whenever the index
	/// differs from lastCurrentObject, and the index must be below the list count.
	/// </summary>
	protected void updateCurrentInfo(bool swipe = false) {
		if (objectsToExpand == null)
				objectsToExpand = GetComponent<ReorderableListBoxCollider>();
		int newVal = swipe ? nextCentralObject : centralObject;
		if (newVal < 0) {
			currentInfo = null;
			return;
		}
		if (lastCurrentObject != newVal) {
			var c = objectsToExpand.list[newVal];
			currentInfo = c.transform.GetComponent<ObjectViewerInfo>();
		}
	}

	[HideInInspector]
	public bool hidden;
	public MyButton button;
	public bool immediateRetract;
	public bool showHideText;

	/// <summary>
	/// This getter has side effects. It moves centralObject onto the nearest shown item and calls
	/// guiInfo.change(). An item without ObjectViewerInfo counts as draggable only outside
	/// exclusive mode.
	/// </summary>
	public bool draggable {
		get {
			if (!draggableStatus)
				return false;
			centralObject = getCurrent(centralObject);
			if (centralObject < 0)
				return false;
			updateCurrentInfo();
			if (currentInfo == null)
				return !exclusiveMode;
			if (guiInfo == null)
				guiInfo = GetComponentInParent<GUIInfo>();
			guiInfo.change();
			return currentInfo.draggable && (!exclusiveMode || currentInfo.worksWithExclusiveMode);
		}
	}

	/// <summary>
	/// Slides the preview window so it is centred on the shown item nearest i, then loads previews
	/// for that item and maximumShowers items on each side. Items from the old window that fall
	/// outside the new one are unloaded. The whole call is skipped when the target's preview is
	/// already loaded.
	/// </summary>
	protected void load(int i) {
		int index = getCurrent(i);
		if (index < 0)
			return;
		if (preloadingPower < 0)
			return;
		if (showers[index].isLoaded())
			return;
		// Used as a set of indices, so writing a duplicate key simply overwrites it, and removing
		// an absent key does nothing. Everything from the old window that is still in here after
		// the new window is loaded gets unloaded.
		SortedList<int, int> toDelete = new SortedList<int, int>();
		int ind;
		if (currentShowed != -1) {
			ind = currentShowed;
			toDelete[currentShowed] = 0;
			for (int k = 0; k < maximumShowers; k++) {
				ind = getNext(ind);
				toDelete[ind] = 0;
			}
			ind = currentShowed;
			for (int k = 0; k < maximumShowers; k++) {
				ind = getPrevious(ind);
				toDelete[ind] = 0;
			}
		}
		// currentShowed now records the centre of the new window. unload and later calls to load
		// take it as the centre of the old window.
		ind = (currentShowed = index);
		toDelete.Remove(currentShowed);
		showers[ind].loadPreview(this);
		for (int k = 0; k < maximumShowers; k++) {
			ind = getNext(ind);
			toDelete.Remove(ind);
			showers[ind].loadPreview(this);
		}
		ind = currentShowed;
		for (int k = 0; k < maximumShowers; k++)
		{
			ind = getPrevious(ind);
			toDelete.Remove(ind);
			showers[ind].loadPreview(this);
		}
		foreach (var pair in toDelete)
		{
			showers[pair.Key].unloadPreview();
		}
	}

	/// <summary>
	/// Unloads the window recorded by the last load and resets currentShowed to -1. A second call
	/// does nothing until load runs again.
	/// </summary>
	protected void unload() {
		if (preloadingPower < 0 || currentShowed < 0)
			return;
		int ind;
		ind = currentShowed;
		showers[ind].unloadPreview();
		for (int k = 0; k < maximumShowers; k++) { 
			ind = getNext(ind);
			// An exception from a neighbour's unloadPreview is swallowed here. The remaining
			// previews are still unloaded and currentShowed is still reset.
			try {
				showers[ind].unloadPreview();
			} catch {}
		}
		ind = currentShowed;
		for (int k = 0; k < maximumShowers; k++)
		{
			ind = getPrevious(ind);
			try {
				showers[ind].unloadPreview();
			} catch{ }
		}
		currentShowed = -1;
	}

	protected void Awake() {
		if (objectsToExpand == null)
			objectsToExpand = GetComponent<ReorderableListBoxCollider>();
		expanded = false;
		// Cached so expansion can stop the parent bar's auto-retract and retraction can restart
		// it.
		parentBar = GetComponentInParent<BarDragInfo>();
	}

	protected List<ObjectViewerShower> showers;
	protected int maximumShowers;
	protected ObjectViewerInput input;
	protected SphereCollider sphere;
	protected bool swiping;
	protected InputHighlighterButton highlighter;
	protected GameObject leftObject;
	protected GameObject rightObject;

	protected void Start() {
		input = GetComponent<ObjectViewerInput>();
		if (button == null)
			button = GetComponent<MyButton>();
		// Adds a new SphereCollider each time Start runs and leaves it disabled.
		sphere = gameObject.AddComponent<SphereCollider>();
		if (button != null)
			highlighter = button.GetComponent<InputHighlighterButton>();
		sphere.enabled = false;
		setupProperties();
		scene = SwapScene.GetScene();
		backStack = scene.backStack;
		destroyer = scene.destroyer;
		objectiveManager = GetComponentInParent<ObjectiveManager>();
		// Looked up by objectsDataString. isObjectShowed fetches the same entry itself if it runs
		// before this line.
		objectsData = scene.data[objectsDataString].data as ObjectsData;
		if (centralObject < 0)
			centralObject = objectsToExpand.list.Count - 1;
		if (preloadingPower >= 0)
		{
			showers = new List<ObjectViewerShower>();
			// Each item in the list must carry an ObjectViewerShower, because load indexes showers
			// by list position.
			foreach (var c in objectsToExpand)
				showers.Add(c.GetComponent<ObjectViewerShower>());
			// For example, preloadingPower 1 gives maximumShowers 3, so up to 7 previews stay
			// loaded: the centre plus three on each side.
			maximumShowers = 2 + preloadingPower;
		}
		if (expandAtStart)
			expand();
	}

	public bool draggableStatus;

	/// <summary>
	/// Copies the SlotObject properties of this object onto the button's highlighter, or clears
	/// them when there is no SlotObject. It does nothing without a highlighter.
	/// </summary>
	public void setupProperties() {
		if (highlighter == null)
			return;
		SlotObject s = GetComponent<SlotObject>();
		if (s == null) {
			highlighter.properties = null;
			return;
		}
		highlighter.properties = s.properties;
	}

	protected Renderer[] textRenderers;
	protected Renderer[] emptyRenderers;
	protected resizeText[] textInputs;
	protected Renderer[] textRenderersStable;
	protected resizeText[] textInputsStable;
	protected TMPro.TMP_Text[] textMeshPro;
	protected TMPro.TMP_Text[] textMeshProEmpty;
	protected TMPro.TMP_Text[] textMeshProStable;
	protected UnityEngine.UI.Image[] images;
	protected UnityEngine.UI.Image[] imagesEmpty;
	protected UnityEngine.UI.Image[] imagesStable;
	protected bool inDeactivating;
	protected bool empty;
	protected BarDragInfo parentBar;

	/// <summary>
	/// Places go at the screen rectangle of its source and scales it to fit inside that rectangle.
	/// The source is the button's rect, or the reference sphere when one is set. Expansion starts
	/// from this pose, and retraction ends at it.
	/// </summary>
	protected void startingPosition(GameObject go) {
		go.transform.localRotation = Quaternion.identity;
		Vector2 eroot;
		Rect r;
		if (reference == null) {
			eroot = button.position;
			r = button.size;
		}
		else {
			if (referenceCamera == null)
				referenceCamera = Camera.main;
			Vector3 center = withCenter ? reference.center : Vector3.zero;
			Vector3 root = referenceCamera.WorldToScreenPoint(reference.transform.position + center);
			eroot = root;
			Vector3 right = referenceCamera.WorldToScreenPoint(reference.transform.position + center + (Vector3.right * reference.radius * referenceMultiplier));
			// rr is the screen distance from the sphere centre to a point
			// radius*referenceMultiplier to its right. It becomes the side length of a square rect
			// centred on the sphere.
			float rr = Mathf.Abs(root.x - right.x);
			r = new Rect(-rr / 2, -rr / 2, rr, rr);
		}
		// The rect is turned into absolute screen coordinates by offsetting it with the anchor
		// point eroot.
		Rect r2 = new Rect(eroot.x + r.x, eroot.y + r.y, r.width, r.height);
		Vector3 s = (Vector3)r2.center;
		Vector3 c = expansionCamera.transform.localPosition;
		s.z = c.z + depth;
		Vector3 s2 = expansionCamera.ScreenToWorldPoint(s);
		s2.z = s.z;
		go.transform.position = s2;
		go.transform.localScale = Vector3.one;
		// The collider is measured at unit scale. Twice the screen distance from the rect centre
		// to the projected bounds.max gives its approximate on-screen width and height.
		Vector2 ss = (Vector2)(expansionCamera.WorldToScreenPoint(go.GetComponent<BoxCollider>().bounds.max) - (Vector3)r2.center) * 2f;
		Vector3 scale = new Vector3();
		float scx = r.width / Mathf.Abs(ss.x);
		float scy = r.height / Mathf.Abs(ss.y);
		// Example: a rect 100×80 wide and a projected size of 200×100 give scx 0.5 and scy 0.8.
		// Without stretch both axes use 0.5, so the aspect ratio is kept. The z scale is the mean
		// of x and y.
		float scm = Mathf.Min(scx, scy);
		scale.x = stretch ? scx : scm;
		scale.y = stretch ? scy : scm;
		scale.z = (scale.x + scale.y) / 2f;
		go.transform.localScale = scale;
	}

	/// <summary>
	/// Centres go at world x=y=0, depth units in front of the camera's local z. It is scaled
	/// uniformly so its collider fills the screen along the limiting axis.
	/// </summary>
	protected void endingPosition(GameObject go) {
		go.transform.localRotation = Quaternion.identity;
		Vector3 s = new Vector3(0, 0, expansionCamera.transform.localPosition.z + depth);
		go.transform.position = s;
		go.transform.localScale = Vector3.one;
		Vector2 ss = (Vector2)(expansionCamera.WorldToScreenPoint(go.GetComponent<BoxCollider>().bounds.max) - expansionCamera.WorldToScreenPoint(s)) * 2f;
		Vector2 scale = new Vector2();
		// Example: on a 1920×1080 screen, a projected size of 400×300 gives 4.8 and 3.6, and the
		// smaller value, 3.6, is used so the object stays fully on screen.
		scale.x = Screen.width / ss.x;
		scale.y = Screen.height / ss.y;
		float scm = Mathf.Min(scale.x, scale.y);
		go.transform.localScale = scm * Vector3.one;
	}

	public TextBoxShower box;
	public MonoBehaviour[] boxTests;
	public string outsideTimeMessage;

	public void clickAction() {
		if (expandOnClick) {
			// Expansion proceeds when boxTests is empty or when any entry that implements
			// ICondition passes. Entries without ICondition are ignored, so a non-empty list with
			// no conditions shows box.
			if (boxTests.Length == 0 || boxTests.OfType<ICondition>().Any(t => t.Test())) {
				if (startingTime > 0 && endingTime > 0) {
					// Seconds since local midnight. With startingTime 36000 and endingTime 64800,
					// a click at 09:00 (32400) shows outsideTimeMessage and does not expand.
					double currentTotal = ((DateTime.Now - DateTime.Today).TotalSeconds);
					if (currentTotal < startingTime || currentTotal > endingTime) {
						Box.Show<Box.Plain>(TranslatedString(outsideTimeMessage));
						return;
					}
				}
				expand();
			}
			else
				box.show();
		}
	}

	/// <summary>
	/// Orbits item i around a point rotationDepth ahead of the expansion camera, about the camera's
	/// up axis, then multiplies its scale by size.
	/// </summary>
	protected void rotate(int i, float angle, float size) {
		Transform on = objectsToExpand.list[i].transform;
		Vector3 root = expansionCamera.transform.TransformPoint(Vector3.forward * rotationDepth);
		Vector3 axis = expansionCamera.transform.TransformDirection(Vector3.up);
		on.RotateAround(root, axis, angle);
		on.localScale *= size;
	}

	protected void displace(GameObject go, float d, float size) {
		Transform objTransform = go.transform;
		// d is a fraction of the camera's pixel width at mid-height: 0 is the left edge and 1 the
		// right edge, while values such as -2 or 3 are off screen. The result is written to
		// localPosition, and size 0 collapses the object to nothing.
		Vector3 position = expansionCamera.ScreenToWorldPoint(new Vector3(expansionCamera.pixelWidth * d, expansionCamera.pixelHeight / 2, depth));
		objTransform.localPosition = position;
		objTransform.localScale *= size;
	}

	/// <summary>
	/// Moves go along x by size times its collider's world width. Callers pass ±rotatedResize so
	/// neighbours sit partly off the screen edge.
	/// </summary>
	protected void dragDisplace(GameObject go, float size) {
		BoxCollider b = go.GetComponent<BoxCollider>();
		Vector3 s = b.bounds.size.x * Vector3.right;
		b.transform.localPosition += size * s;
	}

	/// <summary>
	/// The checks run in order: index range, then showAll, then items without ObjectViewerInfo
	/// (always shown), then the category filter, then the forBaby flag. Last comes the buy-mode
	/// rule or the plain showed flag. Every navigation helper depends on this result.
	/// </summary>
	public bool isObjectShowed(int i, SwipeAction.Cathegory? cathegory = null) {
		if (i < 0 || i >= objectsToExpand.list.Count)
			return false;
		if (showAll)
			return true;
		ObjectViewerInfo c = objectsToExpand.list[i].GetComponent<ObjectViewerInfo>();
		if (!c)
			return true;
		if (cathegory != null && c.swipeCathegory != cathegory.Value)
			return false;
		if (!c.forBaby)
			return false;
		if (objectsData == null)
			objectsData = SwapScene.GetScene().data[objectsDataString].data as ObjectsData;
		if (buyMode) {
			// In buy mode an item counts only if it is buyable or partly bought and its index is
			// not in the gift list.
			return (c.buyable || c.partialBuy) && (objectsData.gifts == null || !objectsData.gifts.Contains(c.index));
		}
		else {
			return c.showed;
		}
	}

	/// <summary>
	/// Searches for a shown item starting at refIndex and going backwards with wrap-around. Example
	/// with 5 items and refIndex 2: indices 2, 1, 0, 4, 3 are tried. It returns -1 when nothing is
	/// shown or the list is empty.
	/// </summary>
	public int getCurrent(int refIndex) {
		for (int i = objectsToExpand.list.Count; i > 0; i--)
		{
			int ind = (i + refIndex + objectsToExpand.list.Count) % objectsToExpand.list.Count;
			if (isObjectShowed(ind))
				return ind;
		}
		return -1;
	}

	/// <summary>
	/// Tries refIndex+1 onward with wrap-around and ends at refIndex itself. With a single shown
	/// item the result is therefore that same item, which is how expand detects onlyOne.
	/// </summary>
	public int getNext(int refIndex) {
		for (int i = 0; i < objectsToExpand.list.Count; i++)
		{
			int ind = (i + refIndex + 1) % objectsToExpand.list.Count;
			if (isObjectShowed(ind))
				return ind;
		}
		return -1;
	}

	/// <summary>
	/// The mirror of getNext. Adding 2×Count keeps the modulus non-negative: with 5 items and
	/// refIndex 0 it tries 4, 3, 2, 1 and finally 0.
	/// </summary>
	public int getPrevious(int refIndex) {
		for (int i = 0; i < objectsToExpand.list.Count; i++)
		{
			int ind = (2 * objectsToExpand.list.Count + refIndex - i - 1) % objectsToExpand.list.Count;
			if (isObjectShowed(ind))
				return ind;
		}
		return -1;
	}

	public int first(SwipeAction.Cathegory? cathegory = null) {
		return first(0, objectsToExpand.list.Count, cathegory);
	}

	/// <summary>
	/// Scans from stop-1 down to start and returns the highest shown index matching the category,
	/// or -1 when none matches.
	/// </summary>
	public int first(int start, int stop, SwipeAction.Cathegory? cathegory = null) {
		for (int i = stop - 1; i >= start; i--)
		{
			int ind = i % objectsToExpand.list.Count;
			if (isObjectShowed(ind, cathegory))
				return ind;
		}
		return -1;
	}

	/// <summary>
	/// Counts shown items from start up to, but not including, stop. It steps backwards when right
	/// is true and forwards otherwise, wrapping around. If stop is never reached, the loop never
	/// ends.
	/// </summary>
	public int count(int start, int stop, bool right) {
		int result = 0;
		int current = start;
		while (current != stop)
		{
			if (isObjectShowed(current))
				result++;
			current = (objectsToExpand.list.Count + current + (right ? -1 : 1)) % objectsToExpand.list.Count;
		}
		return result;
	}

	/// <summary>
	/// Toggles visibility through every Renderer in the hierarchy without deactivating any
	/// GameObject.
	/// </summary>
	protected void setRenderers(GameObject t, bool e) {
		Renderer r = t.transform.GetComponent<Renderer>();
		if (r)
			r.enabled = e;
		foreach (Transform child in t.transform)
			setRenderers(child.gameObject, e);
	}

	/// <summary>
	/// Caches the component arrays of the three text areas on the first call only. Every call then
	/// sets TMP and Image alpha to 0, so texts start invisible before setupText fades them in. A
	/// missing area yields empty arrays, so later loops still run safely.
	/// </summary>
	protected void setupTexts() {
		if (textRenderers == null) {
			if (textArea) {
				textRenderers = textArea.GetComponentsInChildren<Renderer>(true);
				textMeshPro = textArea.GetComponentsInChildren<TMPro.TMP_Text>(true);
				textInputs = textArea.GetComponentsInChildren<resizeText>(true);
				images = textArea.GetComponentsInChildren<UnityEngine.UI.Image>(true);
			}
			else {
				textRenderers = new Renderer[0];
				textInputs = new resizeText[0];
				textMeshPro = new TMPro.TMP_Text[0];
				images = new UnityEngine.UI.Image[0];
			}
		}
		foreach(var t in textMeshPro)
		{
			Color c = t.color;
			c.a = 0;
			t.color = c;
		}
		foreach(var t in images)
		{
			Color c = t.color;
			c.a = 0;
			t.color = c;
		}
		if (textRenderersStable == null) {
			if (textAreaStable) {
				textRenderersStable = textAreaStable.GetComponentsInChildren<Renderer>(true);
				textMeshProStable = textAreaStable.GetComponentsInChildren<TMPro.TMP_Text>(true);
				textInputsStable = textAreaStable.GetComponentsInChildren<resizeText>(true);
				imagesStable = textAreaStable.GetComponentsInChildren<UnityEngine.UI.Image>(true);
			}
			else {
				textRenderersStable = new Renderer[0];
				textInputsStable = new resizeText[0];
				textMeshProStable = new TMPro.TMP_Text[0];
				imagesStable = new UnityEngine.UI.Image[0];
			}
		}
		foreach(var t in textMeshProStable)
		{
			Color c = t.color;
			c.a = 0;
			t.color = c;
		}
		foreach(var t in imagesStable)
		{
			Color c = t.color;
			c.a = 0;
			t.color = c;
		}
		if (emptyRenderers == null) {
			if (textAreaEmpty) {
				emptyRenderers = textAreaEmpty.GetComponentsInChildren<Renderer>(true);
				textMeshProEmpty = textAreaEmpty.GetComponentsInChildren<TMPro.TMP_Text>(true);
				imagesEmpty = textAreaEmpty.GetComponentsInChildren<UnityEngine.UI.Image>(true);
			}
			else {
				emptyRenderers = new Renderer[0];
				textMeshProEmpty = new TMPro.TMP_Text[0];
				imagesEmpty = new UnityEngine.UI.Image[0];
			}
		}
		foreach(var t in textMeshProEmpty)
		{
			Color c = t.color;
			c.a = 0;
			t.color = c;
		}
		foreach(var t in imagesEmpty)
		{
			Color c = t.color;
			c.a = 0;
			t.color = c;
		}
	}

	public void deactivateAll() {
		inDeactivating = true;
		activateText(false);
		activateInput(false);
	}

	/// <summary>
	/// Deactivation always runs, but activation is skipped entirely when showOtherObjects is off.
	/// The normal and stable areas are used for a non-empty list, and the empty area for an empty
	/// one.
	/// </summary>
	protected void activateText(bool activate) {
		if (!showOtherObjects)
			if (activate)
				return;
		if (textArea != null && (!empty || !activate))
			textArea.gameObject.SetActive(activate);
		if (textAreaStable != null && (!empty || !activate))
			textAreaStable.gameObject.SetActive(activate);
		if (textAreaEmpty != null && empty)
			textAreaEmpty.gameObject.SetActive(activate);
		// Pushable GUIs are shown only when the list is not empty and holds more than one item.
		// They are hidden on any deactivation, and each one is handed this viewer as its
		// SwipeAction target.
		if (!empty && !onlyOne || !activate) {
			foreach (var c in pushableGuis) {
				c.gameObject.SetActive(activate);
				c.GetComponent<SwipeAction>().viewer = this;
			}
		}
		if (!empty || !activate) {
			// Inside a swipe this reads nextCentralObject. Extra texts therefore match the item
			// being swiped to, and any that cannot match are turned off.
			updateCurrentInfo(inSwipe);
			foreach (var c in extraTexts) {
				if (activate && currentInfo != null)
					c.match(currentInfo);
				else
					c.activate(false);
			}
		}
		// Only items flagged changeCoins switch the price action between coins and money.
		// Retraction resets it to coins.
		if (coinPriceAction != null && (currentInfo && currentInfo.changeCoins)) {
			coinPriceAction.coins = currentInfo.withCoins;
			coinPriceAction.withCoins = currentInfo.withCoins;
			coinPriceSyncronizer.baseString = (currentInfo.withCoins) ? baseStringCoins : baseStringMoney;
		}
		if (activate) {
			if (textArea != null && !empty) {
				textArea.BroadcastMessage("setupOverlayText", this, SendMessageOptions.DontRequireReceiver);
				textArea.BroadcastMessage("SwipeDone", SendMessageOptions.DontRequireReceiver);
			}
			if (textAreaStable != null && !empty) {
				textAreaStable.BroadcastMessage("setupOverlayText", this, SendMessageOptions.DontRequireReceiver);
				textAreaStable.BroadcastMessage("SwipeDone", SendMessageOptions.DontRequireReceiver);
			}
			if (textAreaEmpty != null && empty) {
				textAreaEmpty.BroadcastMessage("setupOverlayText", this, SendMessageOptions.DontRequireReceiver);
				textAreaEmpty.BroadcastMessage("SwipeDone", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Turns off resizeText inputs and the input objects under pushable GUIs while an animation
	/// runs. They are turned on again when expansion finishes.
	/// </summary>
	protected void activateInput(bool activate) {
		foreach (var t in textInputs)
			t.enabled = activate;
		foreach (var t in textInputsStable)
			t.enabled = activate;
		foreach (var b in pushableGuis)
			foreach (var i in b.GetComponentsInChildren<InputObject>())
				i.enabled = activate;
	}

	/// <summary>
	/// Sets every overlay element to alpha v, from 0 to 1. Renderers whose material has no _Color
	/// are skipped, and the empty-area set returns early.
	/// </summary>
	protected void setupText(float v, bool fast = false) {
		if (empty) {
			foreach (var r in emptyRenderers) {
				if (!r.material.HasProperty("_Color"))
					continue;
				Color c = r.material.color;
				c.a = v;
				r.material.color = c;
			}
			foreach(var t in textMeshProEmpty)
			{
				Color c = t.color;
				c.a = v;
				t.color = c;
			}
			foreach(var i in imagesEmpty)
			{
				Color c = i.color;
				c.a = v;
				i.color = c;
			}
			return;
		}
		else {
			foreach (var r in textRenderers) {
				if (!r.material.HasProperty("_Color"))
					continue;
				Color c = r.material.color;
				c.a = v;
				r.material.color = c;
			}
			foreach(var t in textMeshPro)
			{
				Color c = t.color;
				c.a = v;
				t.color = c;
			}
			foreach(var i in images)
			{
				Color c = i.color;
				c.a = v;
				i.color = c;
			}
			// fast leaves the stable area and pushable GUIs untouched, so a swipe fades only the
			// per-item texts.
			if (!fast) {
				foreach (var r in textRenderersStable) {
					if (!r.material.HasProperty("_Color"))
						continue;
					Color c = r.material.color;
					c.a = v;
					r.material.color = c;
				}
				foreach(var t in textMeshProStable)
				{
					Color c = t.color;
					c.a = v;
					t.color = c;
				}
				foreach(var i in imagesStable)
				{
					Color c = i.color;
					c.a = v;
					i.color = c;
				}
				foreach(var g in pushableGuis)
				{
					g.alpha = v;
				}
			}
		}
		// Only extra texts that matched the current item are faded. Their renderers are assumed to
		// have a colour property.
		foreach (var et in extraTexts) {
			foreach (var r in et.renderers) {
				if (et.matched) {
					Color c = r.material.color;
					c.a = v;
					r.material.color = c;
				}
			}
			foreach (var r in et.textMeshesPro) {
				if (et.matched) {
					Color c = r.color;
					c.a = v;
					r.color = c;
				}
			}
		}
	}

	public bool isEmpty {
		get {
			return getCurrent(centralObject) < 0;
		}
	}

	/// <summary>
	/// Runs both transitions; expansion is true for opening. When the viewer is already in the
	/// requested state it does nothing. expanded becomes true at the start of an expansion but
	/// false only near the end of a retraction.
	/// </summary>
	protected System.Collections.IEnumerator expand(bool expansion) {
		if (expanded == expansion)
			yield break;
		if (expansion)
			input.act = false;
		if (expansion) {
			if (inputToLock != null)
				inputToLock.locked = true;
			if (inputObjectToLock != null)
				inputObjectToLock.locked = true;
			if (objectiveManager != null)
				objectiveManager.pubblicateMissingDays();
			goneBack = false;
		}
		if (expansion)
			SendMessage("setupExpansionMessage", SendMessageOptions.DontRequireReceiver);
		// Stopped by name because swipe starts it by name. This prevents a fade from a previous
		// swipe from overwriting the transition's alpha.
		StopCoroutine("doHideShowText");
		if (expansion)
			expanded = true;
		foreach (var m in enable)
			m.enabled = expansion;
		if (!skipNextDisabling || expansion) {
			foreach (var p in sendEnabling)
				p.viewerChanged(expansion);
		}
		if (!expansion)
			skipNextDisabling = false;
		foreach (var m in disable)
			m.enabled = !expansion;
		if (expansion) {
			foreach (var o in unactive)
				o.SetActive(false);
		}
		// All inputs on the stack are disabled for the duration of the animation. Expansion later
		// re-enables only permanentInputs, and retraction restores the full stack.
		if (permanentInputs.Length != 0) {
			if (inputStack == null)
				inputStack = SwapScene.GetScene().inputStack;
			inputStack.disableInputs(null, true, false);
		}
		if (expansion && pages.Length > 0) {
			foreach (var g in extraReceivers) {
				g.BroadcastMessage("bookExpansionObject", true, SendMessageOptions.DontRequireReceiver);
			}
		}
		if (expansion) {
			if (parentBar != null)
				parentBar.stopAutoRetract();
			if (buyMode) {
				foreach (var c in objectsToExpand) {
					ObjectViewerInfo info = c.GetComponent<ObjectViewerInfo>();
					if (info != null)
						info.partialBuy = false;
				}
			}
			foreach (var c in pages) {
				c.updateAll();
			}
			// Expansion waits for every BookText page to finish updateAll before any object moves.
			while (!pages.All(p => p.updated))
				yield return null;
		}
		else {
			foreach (var m in behavioursToEnable)
				m.enabled = false;
		}
		int l = objectsToExpand.list.Count;
		int[] i = new int[3];
		// Normalising here means i[0] always refers to a shown item or the list counts as empty.
		// With an empty list, l is forced to 0 and all object handling below is skipped.
		centralObject = getCurrent(centralObject);
		nextCentralObject = centralObject;
		empty = centralObject < 0;
		if (empty)
			l = 0;
		if (l != 0) {
			i[0] = centralObject;
			i[1] = getNext(centralObject);
			i[2] = getPrevious(centralObject);
			if (expansion)
				load(i[0]);
		}
		if (!expansion && l != 0 && goneBack)
			objectsToExpand.list[i[0]].BroadcastMessage("expansionObject", false, SendMessageOptions.DontRequireReceiver);
		if (expansion && l != 0) {
			// leftObject is a clone of the next item and rightObject a clone of the previous one.
			// doSwipe relies on this pairing. Both clones are parented to the scene and destroyed
			// on retraction.
			leftObject = UnityEngine.Object.Instantiate(objectsToExpand.list[i[1]].gameObject);
			rightObject = UnityEngine.Object.Instantiate(objectsToExpand.list[i[2]].gameObject);
			StartCoroutine(goSetupMaterial(objectsToExpand.list[i[0]].GetComponent<ObjectViewerInfo>()));
			StartCoroutine(goSetupMaterial(leftObject.GetComponent<ObjectViewerInfo>()));
			StartCoroutine(goSetupMaterial(rightObject.GetComponent<ObjectViewerInfo>()));
			leftObject.transform.parent = scene.transform;
			rightObject.transform.parent = scene.transform;
			leftObject.BroadcastMessage("shownInViewer", SendMessageOptions.DontRequireReceiver);
			rightObject.BroadcastMessage("shownInViewer", SendMessageOptions.DontRequireReceiver);
		}
		if (likeIfOnlyOne)
			onlyOne = true;
		else
		    onlyOne = i[0] == i[1];
		setupTexts();
		if (expansion) {
			activateText(false);
			activateText(true);
		}
		// Neighbours are visible only when showOtherObjects is set and there is more than one
		// item, unless hideOtherObjectsWithOne is off.
		bool show = showOtherObjects && (l != 1 && i[0] != i[1] || !hideOtherObjectsWithOne);
		GameObject[] objects = (l == 0) ? null : new GameObject[]{objectsToExpand.list[i[0]].gameObject, rightObject, leftObject};
		if (l != 0)
			StartCoroutine(goSetupMaterial(objects[0].GetComponent<ObjectViewerInfo>()));
		if (l != 0) for (int k = 0; k < 3; k++) {
			if (objects[k] != null) {
				setRenderers(objects[k], k == 0 ? true : show);
			}
		}
		// A non-circular list hides the neighbour clone on the side past the first or last index.
		if (!circular && l != 0) {
			if (i[0] == 0)
				setRenderers(leftObject, false);
			if (i[0] == l - 1)
				setRenderers(rightObject, false);
		}
		if (l != 0) for (int k = 0; k < 3; k++)
			if (objects[k] != null)
				objects[k].SetActive(true);
		if (expansion && l != 0) {
			objects[0].BroadcastMessage("secondaryExpansionObject", true, SendMessageOptions.DontRequireReceiver);
			foreach (var o in extraReceivers)
				o.BroadcastMessage("secondaryExpansionObject", true, SendMessageOptions.DontRequireReceiver);
		}
		input.enabled = withInput;
		input.blocked = true;
		activateInput(false);
		// End poses are computed first. Expanding, the centre goes full-screen and the neighbours
		// sit shrunk at the edges. Retracting, the centre returns to its source rect and the
		// neighbours go off screen at scale 0. The transforms are then rearranged into start
		// poses, so the objects begin the animation at those start poses.
		if (l != 0) {
			if (expansion)
				endingPosition(objects[0]);
			else
				startingPosition(objects[0]);
		}
		if (l != 0) for (int k = 1; k < 3; k++) {
			if (objects[k] == null)
				continue;
			endingPosition(objects[k]);
			if (expansion) {
				displace(objects[k], 2 - k, rotatedResize);
				dragDisplace(objects[k], k == 1 ? -rotatedResize : rotatedResize);
			}
			else
				displace(objects[k], k == 1 ? 3 : -2, 0);
		}
		// TransformInfo is a struct, so ends[k].read fills the array element in place. Slots with
		// a null object keep default values and are never interpolated.
		var ends = new TransformInfo[3];
		if (l != 0) {
			for (int k = 0; k < 3; k++)
				if (objects[k] != null) {
					ends[k].read(objects[k].transform);
				}
		}
		if (l != 0) {
			if (expansion)
				startingPosition(objects[0]);
			else
				endingPosition(objects[0]);
		}
		if (l != 0) for (int k = 1; k < 3; k++) {
			if (objects[k] == null)
				continue;
			endingPosition(objects[k]);
			if (expansion)
				displace(objects[k], k == 1 ? 3 : -2, 0);
			else {
				displace(objects[k], 2 - k, rotatedResize);
				dragDisplace(objects[k], k == 1  ? -rotatedResize : rotatedResize);
			}
		}
		var starts = new TransformInfo[3];
		if (l != 0) {
			for (int k = 0; k < 3; k++)
				if (objects[k] != null) {
					starts[k].read(objects[k].transform);
				}
		}
		float startTime = Time.time;
		if (plane && !hidden && !alwaysHidden)
			plane.transparence = expansion ? 0 : 1;
		// With immediateRetract, a retraction skips the whole animation and text fade, and objects
		// stay at their start poses until they are hidden below.
		if (expansion || !immediateRetract) for (;;) {
			yield return null;
			// t passes 1 on the last frame. interpolate clamps it and v is clamped here, so the
			// loop ends exactly at the end poses. For example, with expansionTime 0.5 it ends on
			// the first frame at least 0.5 s after the start.
			float t = (Time.time - startTime) / expansionTime;
			if (l != 0) for (int k = 0; k < 3; k++) {
				if (objects[k] != null) {
					TransformInfo.interpolate(objects[k].transform, starts[k], ends[k], t);
				}
			}
			if (plane && !hidden && !alwaysHidden)
				plane.transparence = expansion ? t : 1 - t;
			float v = Mathf.Clamp(expansion ? t : 1 - t, 0, 1);
			setupText(v);
			if (t >= 1)
				break;
			// While retracting, every frame unselects the button and clears the bar's active
			// button.
			if (!expansion) {
				if (button != null) {
					button.GetComponent<ButtonInput>().unselect();
					if (bar) {
						bar.activeButton = null;
						bar.setupActives(true);
					}
				}
			}
		}
		// Input stays blocked after the animation when unlockInput is false. IBackStack.back
		// refuses to act while it is blocked.
		input.blocked = !unlockInput;
		activateInput(expansion);
		// On retraction the real centre item is deactivated and the neighbour clones are
		// destroyed, which leaves leftObject and rightObject referring to destroyed objects.
		if (!expansion && l != 0) {
			objectsToExpand.list[i[0]].BroadcastMessage("secondaryExpansionObject", false, SendMessageOptions.DontRequireReceiver);
			foreach (var o in extraReceivers)
				o.BroadcastMessage("secondaryExpansionObject", false, SendMessageOptions.DontRequireReceiver);
			objects[0].gameObject.SetActive(false);
			Destroy(leftObject);
			Destroy(rightObject);
			input.enabled = false;
		}
		if (expansion) {
			if (waitExpansion != null)
				waitExpansion.terminated = true;
		}
		if (receiver || extraReceivers.Length != 0) {
			if (receiver)
				receiver.SendMessage(expansion ? "objectExpandShow" : "objectRectractShow", this, SendMessageOptions.DontRequireReceiver);
			foreach (var o in extraReceivers)
				o.SendMessage(expansion ? "objectExpandShow" : "objectRectractShow", this, SendMessageOptions.DontRequireReceiver);
		}
		// When the retraction came through IBackStack.back, goBack is set and removal is skipped.
		// goBack is then reset for the next transition.
		if (expansion)
			backStack.addToStack(this);
		else if (!goBack)
			backStack.removeElement(this);
		goBack = false;
		if (!expansion)
			activateText(false);
		if (expansion && l != 0) {
			input.setZoom();
			objectsToExpand.list[i[0]].BroadcastMessage("expansionObject", true, SendMessageOptions.DontRequireReceiver);
		}
		if (!expansion && l != 0)
			input.setZoom();
		#region UNLOCKING
		if (expansion) {
			foreach (var m in behavioursToEnable)
				m.enabled = true;
		}
		// Restores the highlighter properties from the item that was centred, so the button
		// reflects the last item viewed.
		if (!expansion) {
			SlotObject s = objectsToExpand.list[i[0]].GetComponent<SlotObject>();
			InputHighlighterButton g = null;
			if (button != null)
				g = button.GetComponent<InputHighlighterButton>();
			if (s && g) {
				g.properties = s.properties;
			}
			if (guiInfo != null)
				guiInfo.change();
			if (permanentInputs.Length != 0) {
				inputStack.enableInputs();
			}
			if (parentBar != null)
				parentBar.autoRetract();
		}
		// Previews are released and memory is cleaned only after everything has left the screen.
		if (!expansion && unloadWhenFinished)
			unload();
		if (!expansion)
			destroyer.cleanMemory();
		if (!expansion)
			expanded = false;
		if (!expansion)
			activateText(false);
		if (expansion && permanentInputs.Length != 0) {
			inputStack.disableInputs(permanentInputs, true, permanentInputs.Any(o => o.autoIncludeBack));
		}
		if (!expansion)
			StopCoroutine("goSetupMaterial");
		if (!expansion) {
			if (inputToLock != null)
				inputToLock.locked = false;
			if (inputObjectToLock != null)
				inputObjectToLock.locked = false;
			if (coinPriceAction != null) {
				coinPriceAction.coins = true;
				coinPriceAction.withCoins = true;
				coinPriceSyncronizer.baseString = baseStringCoins;
			}
		}
		#endregion
		if (!expansion) {
			foreach (var o in unactive)
				o.SetActive(true);
		}
		// After a retraction that did not come through back, the centre item is briefly activated
		// to broadcast its selection, then deactivated again. objectSelected is skipped when its
		// GUISync does not match.
		if (!empty && !expansion && !goneBack) {
			objectsToExpand.list[centralObject].gameObject.SetActive(true);
			GUISync g = objectsToExpand.list[centralObject].GetComponent<GUISync>();
			if (g == null || g.match)
				objectsToExpand.list[centralObject].BroadcastMessage("objectSelected", SendMessageOptions.DontRequireReceiver);
			foreach (var o in extraReceivers)
				o.SendMessage("objectSelectedExtra", objectsToExpand.list[centralObject], SendMessageOptions.DontRequireReceiver);
			objectsToExpand.list[centralObject].gameObject.SetActive(false);
		}
		if (expansion)
			hidden = false;
		// input.act chooses which event fires once retraction completes.
		if (!expansion) {
			if (!input.act)
				executeOnRetract.Invoke();
			else
				executeOnAct.Invoke();
		}
	}

	/// <summary>
	/// Swipe.Left steps through getPrevious and Swipe.Right through getNext, n times. Example with
	/// 5 items all shown and centre 1: Left with n=2 gives 4.
	/// </summary>
	protected int getSwipeNumber(Swipe s, int n = 1) {
		int current = getCurrent(centralObject);
		for (int i = 0; i < n; i++)
			current = (s == Swipe.Left) ? getPrevious(current) : getNext(current);
		return current;
	}

	/// <summary>
	/// Four objects take part: a clone of the centre, the two existing neighbour clones, and a
	/// clone of the item two steps away that enters from off screen. When they finish, the real
	/// list item for the new centre takes the pose of the arriving neighbour.
	/// </summary>
	protected System.Collections.IEnumerator doSwipe(Swipe s, float time) {
		// Serialises swipes. multiSwipe starts n of these in one frame, and each waits here until
		// the previous one clears swiping.
		while (swiping)
			yield return null;
		int l = objectsToExpand.list.Count;
		int[] i = new int[4];
		bool left = s == Swipe.Left;
		int newObject = (left) ? 1 : 2;
		int oldObject = (left) ? 2 : 1;
		bool show = showOtherObjects;
		i[0] = getCurrent(centralObject);
		// rightObject stands for the previous item and leftObject for the next, so a left swipe
		// brings objects[1] to the centre and pulls in i[3], the item before the previous one.
		i[1] = getPrevious(centralObject);
		i[2] = getNext(centralObject);
		i[3] = (left) ? getPrevious(i[1]) : getNext(i[2]);
		load(i[3]);
		// load runs even when the swipe is then abandoned with one item or fewer, or at a
		// non-circular end.
		if (l <= 1)
			yield break;
		if (!circular) {
			if (!left && i[0] == 0)
				yield break;
			if (left && i[0] == l - 1)
				yield break;
		}
		swiping = true;
		input.blocked = true;
		GameObject[] objects = new GameObject[]{UnityEngine.Object.Instantiate(objectsToExpand.list[i[0]].gameObject), rightObject, leftObject, UnityEngine.Object.Instantiate(objectsToExpand.list[i[3]].gameObject)};
		objects[0].transform.parent = scene.transform;
		objects[3].transform.parent = scene.transform;
		objects[0].BroadcastMessage("shownInViewer", SendMessageOptions.DontRequireReceiver);
		objects[3].BroadcastMessage("shownInViewer", SendMessageOptions.DontRequireReceiver);
		StartCoroutine(goSetupMaterial(objects[0].GetComponent<ObjectViewerInfo>()));
		ObjectViewerInfo newInfo = objects[3].GetComponent<ObjectViewerInfo>();
		if (newInfo != null)
			StartCoroutine(goSetupMaterial(newInfo));
		objects[0].transform.position = objectsToExpand.list[i[0]].transform.position;
		objects[0].transform.rotation = objectsToExpand.list[i[0]].transform.rotation;
		objects[0].transform.localScale = objectsToExpand.list[i[0]].transform.localScale;
		// The real item is hidden and the clone animates in its place.
		objectsToExpand.list[i[0]].gameObject.SetActive(false);
		objects[3].gameObject.SetActive(true);
		setRenderers(objects[3], show);
		if (!circular) {
			if (left && i[3] == 0)
				setRenderers(objects[3], false);
			if (!left && i[3] == l - 1)
				setRenderers(objects[3], false);
		}
		TransformInfo[] starts = new TransformInfo[4];
		endingPosition(objects[3]);
		// The incoming clone starts off screen at scale 0 on the side it enters from. Without
		// neighbours it stays at the full-screen ending pose.
		if (show)
			displace(objects[3], !left ? -2 : 3, 0);
		for (int k = 0; k < 4; k++)
			starts[k].read(objects[k].transform);
		var ends = new TransformInfo[4];
		// Every object is reset to the centre pose. The one becoming the centre is not displaced
		// afterwards, so it ends full-size in the middle.
		for (int k = 0; k < 4; k++)
			endingPosition(objects[k]);
		if (left) {
			displace(objects[0], show ? 0 : -1, rotatedResize);
			displace(objects[2], show ? -1 : -2, rotatedResize);
			displace(objects[3], 1, rotatedResize);
			if (show) {
				dragDisplace(objects[0], rotatedResize);
				dragDisplace(objects[3], -rotatedResize);
			}
		}
		else {
			displace(objects[0], show ? 1 : 2, rotatedResize);
			displace(objects[1], show ? 2 : 3, rotatedResize);
			displace(objects[3], 0, rotatedResize);
			if (show) {
				dragDisplace(objects[0], -rotatedResize);
				dragDisplace(objects[3], rotatedResize);
			}
		}
		for (int k = 0; k < 4; k++)
			ends[k].read(objects[k].transform);
		float startTime = Time.time;
		for (;;) {
			float t = (Time.time - startTime) / time;
			for (int k = 0; k < 4; k++)
				TransformInfo.interpolate(objects[k].transform, starts[k], ends[k], t);
			if (Time.time - startTime < time)
				yield return null;
			else break;
		}
		// The neighbour that moved off screen is destroyed. The old centre clone and the incoming
		// clone become the new pair of side objects.
		Destroy(objects[oldObject]);
		setRenderers(objects[0], show);
		leftObject = objects[(left) ? 0 : 3];
		rightObject = objects[(left) ? 3 : 0];
		// The real item is reactivated with the exact transform of the clone that travelled to the
		// centre, so the swap happens without a visible jump.
		objectsToExpand.list[i[newObject]].gameObject.SetActive(true);
		TransformInfo temp = new TransformInfo();
		temp.read(objects[newObject].transform);
		temp.write(objectsToExpand.list[i[newObject]].transform);
		Destroy(objects[newObject]);
		centralObject = i[newObject];
		newInfo = objectsToExpand.list[i[newObject]].GetComponent<ObjectViewerInfo>();
		if (newInfo != null)
			setupMaterial(newInfo);
		setupProperties();
		input.setZoom();
		input.blocked = false;
		StopCoroutine("doHideShowText");
		// Texts are forced fully visible and their inputs re-enabled, even if the text fade has
		// not finished.
		setupText(1, true);
		foreach (var t in textInputs)
			t.enabled = true;
		if (textArea != null)
			textArea.BroadcastMessage("SwipeDone", SendMessageOptions.DontRequireReceiver);
		if (textAreaStable != null)
			textAreaStable.BroadcastMessage("SwipeDone", SendMessageOptions.DontRequireReceiver);
		inSwipe = false;
		swiping = false;
		destroyer.cleanMemory();
	}

	protected bool inSwipe;

	/// <summary>
	/// Defers setupMaterial by one frame after the caller starts it.
	/// </summary>
	protected System.Collections.IEnumerator goSetupMaterial(ObjectViewerInfo info) {
		yield return null;
		setupMaterial(info);
	}

	/// <summary>
	/// Fades the per-item texts out, calls activateText(true) at the midpoint so they switch to the
	/// incoming item, waits, and fades them back in. Example: time 3 with showHideMaximumTime 1
	/// gives a 1 s fade out, a 0.5 s pause and a 1 s fade in.
	/// </summary>
	protected System.Collections.IEnumerator doHideShowText(float time) {
		foreach (var t in textInputs)
			t.enabled = false;
		float initialTime = Time.time;
		float halfTime = time / 2;
		// The pause is what the cap cuts off a half, so a capped fade still ends within time.
		float pauseTime = (halfTime < showHideMaximumTime) ? 0 : (halfTime - showHideMaximumTime);
		halfTime = Mathf.Min(halfTime, showHideMaximumTime);
		while (Time.time - initialTime <= halfTime) {
			float v = Mathf.Clamp(1 - (Time.time - initialTime) / halfTime, 0, 1);
			setupText(v, true);
			yield return null;
		}
		initialTime += halfTime;
		activateText(true);
		while (Time.time - initialTime < pauseTime)
			yield return null;
		initialTime += pauseTime;
		while (Time.time - initialTime <= halfTime) {
			float v = Mathf.Clamp((Time.time - initialTime) / halfTime, 0, 1);
			setupText(v, true);
			yield return null;
		}
		setupText(1, true);
		foreach (var t in textInputs)
			t.enabled = true;
	}

	/// <summary>
	/// In non-circular mode, a left swipe from the last index or a right swipe from index 0 is
	/// ignored.
	/// </summary>
	public void swipe(Swipe s, float time) {
		if (!circular) {
			if (s == Swipe.Left && centralObject >= objectsToExpand.list.Count(o => true) - 1 || (s == Swipe.Right && centralObject <= 0))
				return;
		}
		inSwipe = true;
		StopCoroutine("doHideShowText");
		nextCentralObject = getSwipeNumber(s);
		// Started by name so that expand and later swipes can stop it with
		// StopCoroutine("doHideShowText").
		StartCoroutine("doHideShowText", time);
		StartCoroutine(doSwipe(s, time));
	}

	/// <summary>
	/// Does not start the text fade. Instead the text areas receive MultiSwipe with n, and the n
	/// chained doSwipe runs each advance one step.
	/// </summary>
	public void multiSwipe(Swipe s, float time, int n) {
		if (!circular) {
			if (s == Swipe.Left && centralObject + n > objectsToExpand.list.Count(o => true) - 1 || (s == Swipe.Right && centralObject - n < 0))
				return;
		}
		nextCentralObject = getSwipeNumber(s, n);
		if (textArea != null)
			textArea.BroadcastMessage("MultiSwipe", n, SendMessageOptions.DontRequireReceiver);
		if (textAreaStable != null)
			textAreaStable.BroadcastMessage("MultiSwipe", n, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < n; i++)
			StartCoroutine(doSwipe(s, time));
	}

	/// <summary>
	/// StopAllCoroutines cancels any running swipe, fade or half-finished transition before the new
	/// one starts.
	/// </summary>
	public void expand() {
		if (expanded)
			return;
		StopAllCoroutines();
		StartCoroutine(expand(true));
	}

	public void retract() {
		if (!expanded)
			return;
		StopAllCoroutines();
		StartCoroutine(expand(false));
	}

	public enum Swipe {
		Left,
		Right,
	}

	/// <summary>
	/// Holds a world position, world rotation and local scale. The expansion and swipe coroutines
	/// read poses into it and blend between them.
	/// </summary>
	public struct TransformInfo {
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;

		public void write(Transform t) {
			t.position = position;
			t.rotation = rotation;
			t.localScale = scale;
		}

		public void read(Transform t) {
			position = t.position;
			rotation = t.rotation;
			scale = t.localScale;
		}

		/// <summary>
		/// t is clamped to [0,1]. Position and scale are linearly interpolated, and rotation is
		/// interpolated along the shortest arc.
		/// </summary>
		public static void interpolate(Transform d, TransformInfo i, TransformInfo f, float t) {
			t = Mathf.Clamp(t, 0, 1);
			d.position = Vector3.Lerp(i.position, f.position, t);
			d.rotation = Quaternion.Slerp(i.rotation, f.rotation, t);
			d.localScale = Vector3.Lerp(i.scale, f.scale, t);
		}
	}
		
	/// <summary>
	/// setupMaterial looks for this on an item; when present, it can make the item non-draggable.
	/// </summary>
	public interface Draggable {
		bool draggable();
	}

	/// <summary>
	/// Recomputes info.draggable, then tints the item's materials. Bought, non-consumable items in
	/// buy mode and non-draggable items get the selected highlight; every other item gets the base
	/// highlight.
	/// </summary>
	public void setupMaterial(ObjectViewerInfo info, Renderer[] renderers = null) {
		if (info == null)
			return;
		info.BroadcastMessage("updateSync", SendMessageOptions.DontRequireReceiver);
		if (renderers == null)
			renderers = info.GetComponentsInChildren<Renderer>();
		GUISync sync = info.GetComponent<GUISync>();
		Draggable d = info.GetComponent<Draggable>();
		// The draggable flag is overwritten only when a GUISync or Draggable is present, and then
		// both must agree. Otherwise the stored value is kept.
		if (sync != null || d != null)
			info.draggable = (sync == null || sync.match) && (d == null || d.draggable());
		if ((buyMode && info.buyed && !info.consumable) || (selectedWhenNotDraggable && !info.draggable))
			for (int i = 0; i < renderers.Length; i++) {
				// Renderer.materials returns per-renderer instances, so the highlight does not
				// change other objects that share the material.
				foreach (var m in renderers[i].materials) {
					if (m.HasProperty("_HighlightColor"))
						m.SetColor("_HighlightColor", selectedColor);
					if (m.HasProperty("_HighlightFactor"))
						m.SetFloat("_HighlightFactor", selectedFactor);
				}
			}
		else
			for (int i = 0; i < renderers.Length; i++) {
				foreach (var m in renderers[i].materials) {
					if (m.HasProperty("_HighlightColor"))
						m.SetColor("_HighlightColor", baseColor);
					if (m.HasProperty("_HighlightFactor"))
						m.SetFloat("_HighlightFactor", baseFactor);
				}
			}
	}

	[HideInInspector]
	public ObjectViewerInfo currentInfo;
	public GameObject[] extraReceivers;
	protected BackStack backStack;
	protected Destroyer destroyer;
	
	#region IBackStack implementation
	protected bool goBack;
	
	/// <summary>
	/// Refuses while a transition has input blocked, or while acting unless retractOnAct is set.
	/// Otherwise it flags the retraction as coming from back, which keeps expand from removing the
	/// viewer from the stack again and skips the objectSelected broadcast.
	/// </summary>
	bool IBackStack.back() {
		if (input.blocked)
			return false;
		if (input.act && !input.retractOnAct)
			return false;
		goneBack = true;
		goBack = true;
		retract();
		
		
		
		return true;
	}
	#endregion
	
	protected ObjectiveManager objectiveManager;

}
