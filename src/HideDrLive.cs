/*
 * Slides a RectTransform vertically with an easing curve, between its starting y and the y of
 * hiddenReference. Start records both heights, snaps to the open or closed one, and marks the box
 * completed. enable and disable each fire their event and start a slide that replaces any running
 * one. They do nothing if the box is already settled in, or moving toward, the requested state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class HideDrLive : MonoBehaviour {

	public bool completed {
		get;
		protected set;
	}
	public EaserEase curve;
	public float speed = 0.1f;
	public bool startClosed = true;

	public Transform hiddenReference;

	public UnityEvent showed;
	public UnityEvent hidden;
	protected RectTransform rectTransform;
	protected float naturalPosition;
	protected float hiddenPosition;
	protected bool expanded;

	protected void Start() {
		this.naturalPosition = this.transform.position.y;
		this.hiddenPosition = this.hiddenReference.position.y;
		this.expanded = !this.startClosed;
		Vector3 position = this.transform.position;
		position.y = this.expanded ? this.naturalPosition : this.hiddenPosition;
		this.transform.position = position;
		this.completed = true;
	}

	public void enable() {
		// While sliding, expanded still holds the starting state, so this skips an opening already
		// under way but interrupts a hide.
		if (!this.completed && !this.expanded)
			return;
		if (this.completed && this.expanded)
			return;
		this.showed.Invoke();
		this.completed = false;
		this.StopAllCoroutines();
		this.StartCoroutine(this.doExpansion(true));
	}

	public void disable(bool fast = false) {
		if (!this.completed && this.expanded)
			return;
		if (this.completed && !this.expanded)
			return;
		this.hidden.Invoke();
		this.completed = false;
		this.StopAllCoroutines();
		this.StartCoroutine(this.doExpansion(false));
	}

	protected IEnumerator doExpansion(bool expand) {
		float startTime = Time.time;
		float t = 0.0f;

		while (t <= 1.0f) {
			yield return false;
			// speed is in units of t per second: at 0.1 a slide takes about 10 seconds.
			t = (Time.time - startTime) * this.speed;
			Vector3 pos = this.transform.position;
			pos.y = Easer.Ease(this.curve, this.naturalPosition, this.hiddenPosition, expand ? 1.0f - t : t);
			this.transform.position = pos;
		}
		this.expanded = expand;
		this.completed = true;
	}
}
