/*
 * After other updates each frame, forces the object's world rotation to its initial local
 * rotation. It then places the object at tracked's position plus its initial local position, used
 * as a world offset.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour {
	public Transform tracked;
	protected Vector3 shift;
	protected Quaternion startRotation;

	protected void Awake() {
		this.startRotation = base.transform.localRotation;
		this.shift = base.transform.localPosition;
	}

	protected void LateUpdate() {
		base.transform.rotation = this.startRotation;
		base.transform.position = this.tracked.position + this.shift;
	}
}
