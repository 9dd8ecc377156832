/*
 * Lets the user pick a gallery photo into a RawImage frame, then pan and zoom it by mouse drag,
 * scroll wheel or two-finger pinch, and stores the confirmed choice in PlayerPrefs. Positioning
 * never changes the texture, only the RawImage's uvRect. StartPositioning computes a base uvRect
 * that crops the texture to the frame's aspect, and RedrawImage shrinks that rect by zoom and
 * shifts it by pan. SetupImageFromName snapshots the previous path, pan and zoom so Cancel can
 * restore them, while Confirm persists the current ones. Setup must run before frameAnimator or
 * image are used, which is why most public entry points call it first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class PositionPhoto : MonoBehaviour, IScrollHandler, IDragHandler, IBeginDragHandler, IEndDragHandler {

    public string emptyTrigger = "Empty";
    public string withPhotoTrigger = "WithPhoto";
    public string waitingConfirmTrigger = "WaitingConfirm";
    public string clickedBoolean = "Clicked";

    /// <summary>
    /// Upper bound for zoom: at 1 the whole base crop is visible, and at 16 only a sixteenth of
    /// each side of it.
    /// </summary>
    public float maxZoom = 16;
    /// <summary>
    /// Passed to the gallery picker as its size limit.
    /// </summary>
    public int imageMaxSize = 512;

    protected float zoom = 1;
    protected string currentPath = "";

    protected static string playerPrefImagePath = "photoFramePath";
    protected static string playerPrefPanX = "photoFramePanX";
    protected static string playerPrefPanY = "photoFramePanY";
    protected static string playerPrefZoom = "photoFrameZoom";

    private bool opened;

    /// <summary>
    /// Setting true schedules restoration of the saved photo. Setting false only stores the flag,
    /// and ImageCallback then ignores picks that arrive.
    /// </summary>
    public bool Opened {
        get { return opened; }
        set {
            this.opened = value;
            if (this.opened) {
                WhenOpening();
            }
        }
    }

    protected void WhenOpening() {
        StartCoroutine(CallWhenOpeningAfterOneFrame());
    }

    /// <summary>
    /// Restores only when a saved path key exists, applying the saved pan and zoom through the
    /// overload that redraws with them.
    /// </summary>
    private IEnumerator CallWhenOpeningAfterOneFrame() {
        yield return new WaitForEndOfFrame();
        if (PlayerPrefs.HasKey(playerPrefImagePath)) {
            SetupImageFromName(PlayerPrefs.GetString(playerPrefImagePath), new Vector2(PlayerPrefs.GetFloat(playerPrefPanX), PlayerPrefs.GetFloat(playerPrefPanY)), PlayerPrefs.GetFloat(playerPrefZoom));
        }
    }

    /// <summary>
    /// Persists the current state. previousPath is left as it is, so a later Cancel still restores
    /// the image shown before the last load.
    /// </summary>
    public void Confirm() {
        Setup();

        PlayerPrefs.SetString(playerPrefImagePath, currentPath);
        PlayerPrefs.SetFloat(playerPrefPanX, pan.x);
        PlayerPrefs.SetFloat(playerPrefPanY, pan.y);
        PlayerPrefs.SetFloat(playerPrefZoom, zoom);

        frameAnimator.SetTrigger(withPhotoTrigger);
    }

    /// <summary>
    /// With no previous path, as after a first pick, the frame is emptied. Otherwise the previous
    /// image is reloaded, and that reload makes the cancelled path the new previousPath.
    /// </summary>
    public void Cancel() {
        Setup();

        if (string.IsNullOrEmpty(previousPath)) {
            Erase();
        } else {
            SetupImageFromName(previousPath, previousPan, previousZoom);
        }
    }

    /// <summary>
    /// Deletes only the path key; the pan and zoom keys stay, but restoration checks only the path
    /// key.
    /// </summary>
    public void Erase() {
        Setup();

        PlayerPrefs.DeleteKey(playerPrefImagePath);

        frameAnimator.SetTrigger(emptyTrigger);
    }

    public static void Reset() {
        PlayerPrefs.DeleteKey(playerPrefImagePath);
    }

    public void PickImage() {
        Setup();

        // The result arrives later in ImageCallback.
        NativeGallery.GetImageFromGallery(ImageCallback, "", "image/*", imageMaxSize);
    }

    protected void ImageCallback(string path) {
        if (!this.opened) { return; }

        SetupImageFromName(path);

        // SetupImageFromName has just set withPhotoTrigger, so it is cleared here and the animator
        // goes to the waiting-confirm state instead.
        frameAnimator.ResetTrigger(withPhotoTrigger);
        frameAnimator.SetTrigger(waitingConfirmTrigger);
    }

    public void SetupImageFromName(string path) {
        Setup();

        // Snapshot taken before anything is overwritten, for Cancel.
        previousPath = currentPath;
        previousPan = pan;
        previousZoom = zoom;

        currentPath = path;
        Texture2D tex = NativeGallery.LoadImageAtPath(path, 512, true, true, false);
        // A newly loaded image starts centred and unzoomed.
        pan = Vector2.zero;
        zoom = 1;
        StartPositioning(tex);

        frameAnimator.SetTrigger(withPhotoTrigger);
    }

    /// <summary>
    /// Loading through the first overload resets pan and zoom, so the given values are applied
    /// afterwards and redrawn. Pan is not clamped here.
    /// </summary>
    public void SetupImageFromName(string path, Vector2 pan, float zoom) {
        SetupImageFromName(path);

        this.pan = pan;
        this.zoom = zoom;
        RedrawImage();
    }

    public void StartPositioning(Texture baseImage, Rect uvRect) {
        Setup();

        this.baseImage = baseImage;
        this.uvRect = uvRect;

        frameAnimator.SetBool(clickedBoolean, false);
        frameAnimator.SetTrigger(waitingConfirmTrigger);

        // The texture previously shown is destroyed before the new one is assigned.
        if (image.texture != null) {
            UnityEngine.Object.Destroy(image.texture);
            image.texture = null;
        }
        image.texture = baseImage;

        RedrawImage();
    }

    void Awake() {
        Setup();
    }

    protected void Setup() {
        // Clears the pinch flag, so the next two-touch frame in Update starts a fresh pinch.
        isPinching = false;

        if (frameAnimator == null) {
            frameAnimator = GetComponentInParent<Animator>();
            image = GetComponent<RawImage>();
        }
    }

    public void StartPositioning(Texture baseImage) {
        Setup();

        // GetWorldCorners returns bottom-left, top-left, top-right, bottom-right. Each size below
        // adds two opposite edges, so both are doubled and their ratio is unchanged.
        Vector3[] worldCorners = new Vector3[4];
        (image.transform as RectTransform).GetWorldCorners(worldCorners);
        Vector2[] corners = worldCorners.Select(c => RectTransformUtility.WorldToScreenPoint(null, c)).ToArray();

        float screenWidth, screenHeight;
        screenWidth = (corners[2] - corners[1]).magnitude + (corners[0] - corners[3]).magnitude;
        screenHeight = (corners[1] - corners[0]).magnitude + (corners[3] - corners[2]).magnitude;

        float xPixelInWidth, yPixelInHeight;
        xPixelInWidth = baseImage.width / screenWidth;
        yPixelInHeight = baseImage.height / screenHeight;

        // Image-local axes scaled per screen pixel; Drag multiplies pointer deltas by these to get
        // pan offsets in UV units.
        dragMovementUp = image.transform.InverseTransformVector(Vector3.up) / screenHeight;
        dragMovementRight = image.transform.InverseTransformVector(Vector3.right) / screenWidth;

        Vector2 uvSize = Vector2.one;

        // Crops the longer axis so the texture fills the frame. Example: a 512x256 texture in a
        // 200x200 frame gives sums of 400 each, ratios 1.28 and 0.64, so uvSize.x = 0.5 and uvRect
        // = (0.25, 0, 0.5, 1), the central square.
        if (xPixelInWidth >= yPixelInHeight) {
            uvSize.x = yPixelInHeight / xPixelInWidth;
        } else {
            uvSize.y = xPixelInWidth / yPixelInHeight;
        }

        uvRect = new Rect((Vector2.one - uvSize) * 0.5f, uvSize);

        StartPositioning(baseImage, uvRect);
    }

    public void OnScroll(PointerEventData eventData) {
        Resize(eventData.scrollDelta.y);
    }

    /// <summary>
    /// Scroll adds its delta; a pinch passes the ratio of finger distances and multiplies. Example:
    /// zoom 2, with fingers going from 100 to 150 pixels apart, gives 3.
    /// </summary>
    protected void Resize(float delta, bool multiplicative = false) {
        if (multiplicative) {
            zoom *= delta;
        } else {
            zoom += delta;
        }
        zoom = Mathf.Clamp(zoom, 1, maxZoom);

        NormalizePan();
        RedrawImage();
    }

    /// <summary>
    /// Example: base size (0.5, 1) at zoom 2 gives size (0.25, 0.5) at position (0.375, 0.25) plus
    /// pan.
    /// </summary>
    protected void RedrawImage() {
        Vector2 newUvSize = uvRect.size / zoom;
        image.uvRect = new Rect((Vector2.one - newUvSize) * 0.5f + pan, newUvSize);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Drags accumulate from this starting pan, so moving past an edge and back again returns
        // the image to where the pointer says rather than where clamping left it.
        startingPan = pan;
        panDelta = Vector2.zero;

        frameAnimator.SetBool(clickedBoolean, true);
    }

    public void OnDrag(PointerEventData eventData) {
        Drag(eventData.delta);
    }

    /// <summary>
    /// Keeps the visible rect inside the texture's 0..1 range. For size s the rect starts at
    /// (1-s)/2 + pan, so pan stays within ±(1-s)/2; for a base size of 0.5 at zoom 1 that is ±0.25.
    /// </summary>
    protected void NormalizePan() {
        Vector2 newUvSize = uvRect.size / zoom;

        pan.x = Mathf.Clamp(pan.x, (newUvSize.x - 1f) * 0.5f, (1f) - (newUvSize.x + 1f) * 0.5f);
        pan.y = Mathf.Clamp(pan.y, (newUvSize.y - 1f) * 0.5f, (1f) - (newUvSize.y + 1f) * 0.5f);
    }

    protected void Drag(Vector2 delta) {
        // Negated so the image moves with the pointer, and divided by zoom so the same movement
        // pans less when zoomed in.
        panDelta += (-delta.x * dragMovementRight + -delta.y * dragMovementUp) / zoom;

        pan = startingPan + panDelta;

        NormalizePan();
        RedrawImage();
    }

    public void OnEndDrag(PointerEventData eventData) {
        frameAnimator.SetBool(clickedBoolean, false);
    }

    protected Texture baseImage;

    protected Vector2 dragMovementUp, dragMovementRight;

    protected Rect uvRect;

    protected Vector2 pan;
    protected Animator frameAnimator;

    protected Vector2 startingPan;
    protected Vector2 panDelta;

    protected RawImage image;

    protected string previousPath;
    protected Vector2 previousPan;
    protected float previousZoom;

    private bool isPinching;
    private float currentDistance;
    private Vector2 currentCenter;
    private bool isValid;

    protected void Update() {

        if (Input.touchCount == 2) {
            var pos1 = Input.touches[0].position;
            var pos2 = Input.touches[1].position;
            var distance = Vector2.Distance(pos1, pos2);
            var center = (pos1 + pos2) * 0.5f;

            if (!isPinching) {
                //First time we detect two fingers down, we keep track of this time point
                isPinching = true;
                // A pinch is handled only if both fingers start inside the frame; otherwise it is
                // ignored until a new pinch begins.
                isValid =
                    RectTransformUtility.RectangleContainsScreenPoint(image.transform as RectTransform, pos1) &&
                    RectTransformUtility.RectangleContainsScreenPoint(image.transform as RectTransform, pos2);
                if (isValid) {
                    OnPinchStart(distance, center);
                }
            }
            if (isValid) {
                OnPinch(distance, center);
            }
        } else {
            if (isPinching) {
                isPinching = false;

                if (isValid) {
                    OnPinchEnd();
                }
            }
            isValid = Input.touchCount == 0;
        }
    }

    void OnPinchStart(float distance, Vector2 center) {
        startingPan = pan;
        panDelta = Vector2.zero;
        currentDistance = distance;
        currentCenter = center;

        frameAnimator.SetBool(clickedBoolean, true);
    }

    void OnPinchEnd() {
        frameAnimator.SetBool(clickedBoolean, false);
    }

    /// <summary>
    /// Pans by half of the centre's movement, then zooms by the distance ratio. Storing the new
    /// centre and distance makes each frame apply only its own change.
    /// </summary>
    void OnPinch(float distance, Vector2 center) {
        Drag((center - currentCenter) * 0.5f);
        Resize(distance / currentDistance, true);

        currentCenter = center;
        currentDistance = distance;
    }
}
