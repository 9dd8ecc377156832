/*
 * Moves the hand back and forth between two relative points inside a button at a fixed rotation;
 * for example, references (0,0) and (1,1) sweep corner to corner of the button's area.
 */
using System;
using System.Collections;
using UnityEngine;

public class MoveHandButton : MoveHandBase {
	public MyButton button;
	public float rotation;

	public Vector2 reference1 = new Vector2(.5f,.5f);
	public Vector2 reference2 = new Vector2(.5f,.5f);
	public float oneWayTime = 0.5f;

	protected override IEnumerator BaseDraw (bool fast) {
		Func<Vector2> start = () => this.ButtonPosition(this.button, this.reference1);
		Func<Vector2> stop = () => this.ButtonPosition(this.button, this.reference2);

		this.hand.rotation = this.rotation;
		while (true) {
			yield return this.StartCoroutine(this.InterpolatePositions(start, stop, this.oneWayTime));
			yield return this.StartCoroutine(this.InterpolatePositions(stop, start, this.oneWayTime));
		}
	} 
}
