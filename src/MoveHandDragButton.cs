/*
 * Shows a hand dragging from a point in a button to the screen position of a 3D transform,
 * rotating as it goes. It repeats times times, or forever when times is negative. Once every
 * repetition has finished, later fast redraws return at once, so a completed hint does not replay
 * after an interruption.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

public class MoveHandDragButton : MoveHandBase {
	public MyButton button;
	public Camera referenceCamera;
	public Transform reference3D;
	public float rotationStart;
	public float rotationEnd;

	// timings
	public float oneWayTime = 1.0f;
	public float waitBetweenDrags = 0.5f;
	public float waitBeforeDrag = 0.2f;
	public float waitAfterDrag = 0.2f;

	// reference tye
	public Vector2 referenceButton = new Vector2(0.5f, 0.5f);
	public int referenceID = -1;

	public int times = -1;

	bool completed = false;

	protected override IEnumerator BaseDraw(bool fast) {
		if (fast && this.completed)
			yield break;
		this.completed = false;

		if (this.referenceCamera == null) {
			this.referenceCamera = Camera.main;
		}
		if (this.referenceID >= 0) {
			// A non-negative referenceID swaps reference3D for the child Reference with that id,
			// only once; with no match, the draw ends.
			Transform newReference = this.reference3D.GetComponentsInChildren<Reference>().Where((Reference r) => r.reference == this.referenceID).Select((Reference r) => r.transform).FirstOrDefault();
			if (!newReference)
				yield break;
			this.reference3D = newReference;
			this.referenceID = -1;
		}

		Func<Vector2> start = () => this.ButtonPosition(this.button, this.referenceButton);
		Func<Vector2> stop = () => this.Get3DPosition(this.referenceCamera, this.reference3D.position);
		for (int i = 0; this.times < 0 || i < this.times; i++) {
			this.hand.visible = true;
			this.hand.position = start();
			yield return new WaitForSeconds(this.waitBeforeDrag);
			yield return this.StartCoroutine(this.InterpolatePositions(start, stop, this.rotationStart, this.rotationEnd, this.oneWayTime));
			yield return new WaitForSeconds(this.waitAfterDrag);
			hand.visible = false;

			// Skips the pause after the last drag; with a negative times, i+1 never equals it, so
			// every drag pauses.
			if (i + 1 != this.times)
				yield return new WaitForSeconds(this.waitBetweenDrags);
		}
		this.completed = true;
	}
}
