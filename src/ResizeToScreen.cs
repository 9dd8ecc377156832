/*
 * Moves and scales this object so its box collider is centred on the camera's view and fills the
 * screen in one axis. The camera comes from a parent or falls back to the main camera. Setup first
 * resets the local scale and position so that measurements start from scale one, then reruns in
 * LateUpdate whenever the screen size changes.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ResizeToScreen : MonoBehaviour
{
    public Camera referenceCamera;

    BoxCollider referenceCollider;

    Vector2Int savedScreenSize;
    Vector2Int CurrentScreenSize { get { return new Vector2Int(Screen.width, Screen.height); } }

	void Setup()
	{
        savedScreenSize = CurrentScreenSize;

		if (referenceCamera == null)
		{
            referenceCamera = GetComponentInParent<Camera>();
            if (referenceCamera == null) referenceCamera = Camera.main;
        }

        referenceCollider = referenceCollider ?? GetComponent<BoxCollider>();

        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        var colliderCenter = referenceCollider.bounds.center;
        // The screen depth of the collider centre keeps the move in the plane at that distance
        // from the camera.
        var z = referenceCamera.WorldToScreenPoint(colliderCenter).z;

        var referenceScreenCenter = referenceCamera.ScreenToWorldPoint(new Vector3(savedScreenSize.x / 2f, savedScreenSize.y / 2f, z));
        var offsetPosition = referenceScreenCenter - colliderCenter;
        transform.position += offsetPosition;

        var coliderMin = referenceCamera.WorldToScreenPoint(referenceCollider.bounds.min);
        var colliderMax = referenceCamera.WorldToScreenPoint(referenceCollider.bounds.max);

        var newColliderOnScreen = colliderMax - coliderMin;
        // Taking the smaller ratio keeps both axes on screen. For example, on a 1000x500 screen, a
        // collider spanning 200x200 pixels gives min(5, 2.5) = 2.5. Abs covers projected extents
        // whose min and max swap order.
        var scale = Mathf.Min(Mathf.Abs(savedScreenSize.x / newColliderOnScreen.x), Mathf.Abs(savedScreenSize.y / newColliderOnScreen.y));
        transform.localScale = new Vector3(scale, scale, 1);
    }

	void Start()
	{
        Setup();
	}

	void LateUpdate()
	{
        if (CurrentScreenSize != savedScreenSize) Setup();
	}
}
