using UnityEngine;

/// <summary>
/// Turns its camera as a finger drags, up to maxHorizontal and maxVertical degrees either side of
/// straight ahead; with permitZoom two fingers pinching change fovCamera's field of view.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraRotation : MonoBehaviour {
	public Camera fovCamera;
	public float maxHorizontal = 60;
	public float maxVertical = 30;
	public float degreesPerPixel = 0.1f;
	public bool permitZoom;
	public float minFov = 30;
	public float maxFov = 60;
	public float fovPerPixel = 0.05f;

	protected float yaw, pitch;

	protected void Update() {
		if (Input.touchCount == 1) {
			Vector2 delta = Input.GetTouch(0).deltaPosition;
			this.yaw = Mathf.Clamp(this.yaw + delta.x * this.degreesPerPixel, -this.maxHorizontal, this.maxHorizontal);
			// A finger moving up turns the camera up, which is a negative angle about x.
			this.pitch = Mathf.Clamp(this.pitch - delta.y * this.degreesPerPixel, -this.maxVertical, this.maxVertical);
			this.transform.localRotation = Quaternion.Euler(this.pitch, this.yaw, 0);
		} else if (Input.touchCount == 2 && this.permitZoom) {
			Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
			float before = Vector2.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
			float spread = Vector2.Distance(a.position, b.position) - before;
			this.fovCamera.fieldOfView = Mathf.Clamp(this.fovCamera.fieldOfView - spread * this.fovPerPixel, this.minFov, this.maxFov);
		}
	}
}
