/*
 * Base for hand hints that pause while a counter is positive. After firstWait, BaseCoroutine
 * starts two watchers. CheckInputs adds one while the input stack's current specialization is
 * among inputObject's elements. CheckBar adds one while handBar's bar is not fully expanded,
 * enabling handBar meanwhile. While the counter is zero or less, the subclass's BaseDraw runs with
 * the hand visible; when it rises, the draw stops and the hand hides until it falls back. Every
 * draw after the first gets fast set to true.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MoveHandBase : MonoBehaviour {

	public InputObject inputObject;
	public HandBase hand;
	public HandDragBar handBar;

	// wait times
	public float firstWait = 0.2f;
	public float waitAfterInputs = 0.2f;

	protected Vector2 Get3DPosition(Camera camera, Vector3 position) {
		return RectTransformUtility.WorldToScreenPoint(camera, position);
	}

	protected Vector2 ButtonPosition(MyButton button, Vector2 relative) {
		Rect area = button.area;

		return area.min + Vector2.Scale(relative, area.size);
	}

	protected IEnumerator InterpolatePositions(Func<Vector2> start, Func<Vector2> stop, float time) {
		return this.InterpolatePositions(start, stop, null, null, time);
	}

	protected IEnumerator InterpolatePositions(Func<Vector2> start, Func<Vector2> stop, float? rotationStart, float? rotationStop, float time) {
		float startTime = Time.time;
		float t = 0.0f;

		float inverseTime = 1.0f / time;
		// start and stop are called every frame, so the path follows targets that move, and the
		// hand ends exactly at stop().
		do {
			this.hand.position = Vector2.Lerp(start(), stop(), t);
			if (rotationStart.HasValue && rotationStop.HasValue) {
				this.hand.rotation = Mathf.Lerp(rotationStart.Value, rotationStop.Value, t);
			}
			yield return null;
			t = (Time.time - startTime) * inverseTime;
		} while (t < 1.0f);

		this.hand.position = stop();
		if (rotationStart.HasValue && rotationStop.HasValue) {
			this.hand.rotation = rotationStop.Value;
		}
	}

	protected abstract IEnumerator BaseDraw(bool fast);

	private void Setup(bool enable) {
		if (this.hand == null) {
			this.hand = this.GetComponentInParent<HandBase>();
		}
		this.hand.visible = enable;
	}

	private int showHandCounter;

	private IEnumerator CheckInputs() {
		if (this.inputObject != null)
			if (this.inputObject.getAllTheElements().Count() >= 0) {
				while (true) {
					while (!this.inputObject.getAllTheElements().Contains(this.inputStack.CurrentInputSpecialization))
						yield return null;
					this.showHandCounter++;

					while (this.inputObject.getAllTheElements().Contains(this.inputStack.CurrentInputSpecialization))
						yield return null;
					this.showHandCounter--;
				}
			}
	}

	private IEnumerator CheckBar() {
		if (this.handBar != null) {
			// Starts enabled only while the bar is not fully expanded; the loop then tracks each
			// change.
			this.handBar.enabled = this.handBar.bar.expansion < 1.0f;
			while (true) {
				while (this.handBar.bar.expansion >= 1.0f)
					yield return null;
				this.showHandCounter++;
				this.handBar.enabled = true;

				while (this.handBar.bar.expansion < 1.0f)
					yield return null;
				this.showHandCounter--;
				this.handBar.enabled = false;
			}
		}
	}

	private IEnumerator BaseCoroutine() {
		// first wait
		if (this.firstWait > 0)
			yield return new WaitForSeconds(this.firstWait);

		this.StartCoroutine("CheckInputs");
		this.StartCoroutine("CheckBar");

		bool fast = false;
		while (true) {
			this.Setup(true);
			// Started by name so that StopCoroutine with the same name can halt it.
			this.StartCoroutine("BaseDraw", fast);
			fast = true;
			while (this.showHandCounter <= 0)
				yield return null;
			this.StopCoroutine("BaseDraw");
			this.Setup(false);

			while (this.showHandCounter > 0)
				yield return null;
		}
	}

	private InputStack inputStack;

	void OnEnable() {
		this.inputStack = SwapScene.GetScene(this.transform).inputStack;
		this.StartCoroutine(this.BaseCoroutine());
	}
	void OnDisable() {
		this.StopAllCoroutines();
		// Reset because the stopped watchers never get to decrement the counter.
		this.showHandCounter = 0;
		this.Setup(false);
		if (this.handBar)
			this.handBar.enabled = false;
	}
}
