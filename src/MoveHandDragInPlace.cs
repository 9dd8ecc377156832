/*
 * Shows a hand moving away from the screen position of a 3D reference by a displacement given as a
 * fraction of the screen. It repeats times times, or forever when times is negative. updated
 * re-reads the reference before each round, and bothSides flips the direction every round. A fast
 * redraw after a completed run does nothing.
 */
using System;
using System.Collections;
using UnityEngine;

public class MoveHandDragInPlace : MoveHandBase {

	public Camera referenceCamera;
	public Transform reference;
	public bool updated = false;

	public Vector2 displacement;

	// timings
	public float oneWayTime = 1.0f;
	public float waitBetweenMovements = 0.2f;
	public float waitStillStart = 0.1f;
	public float waitStillEnd = 0.2f;

	public bool bothSides;
	public int times = -1;

	bool completed = false;

	protected override IEnumerator BaseDraw(bool fast) {
		if (fast && this.completed)
			yield break;
		this.completed = false;

		if (this.referenceCamera == null) {
			this.referenceCamera = Camera.main;
		}

		Vector2 staticStart = this.Get3DPosition(this.referenceCamera, this.reference.position);
		Vector2 currentDisplacement = this.displacement;
		// Example: displacement (0.1, 0) on a 1920-wide screen moves 192 pixels to the right.
		currentDisplacement.Scale(new Vector2(Screen.width, Screen.height));
		Func<Vector2> start = () => staticStart;
		Func<Vector2> stop = () => staticStart + currentDisplacement;
		for (int i = 0; this.times < 0 || i < this.times; i++) {
			this.hand.visible = true;
			this.hand.position = start();
			yield return new WaitForSeconds(this.waitStillStart);
			yield return this.StartCoroutine(this.InterpolatePositions(start, stop, this.oneWayTime));
			yield return new WaitForSeconds(this.waitStillEnd);
			hand.visible = false;

			if (i + 1 != this.times)
				yield return new WaitForSeconds(this.waitBetweenMovements);

			// The lambdas capture these variables, so changing them alters the next round's path.
			if (this.updated)
				staticStart = this.Get3DPosition(this.referenceCamera, this.reference.position);

			if (this.bothSides)
				currentDisplacement = -currentDisplacement;

		}
		this.completed = true;
	}
}
