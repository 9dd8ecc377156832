/*
 * Loops a hand hint along the horizontal middle of a bar's area, from a start point near one end
 * to a point set by endDisplacement, hiding it between passes. Update stops the loop while any
 * touch is down or the bar's expansion changed since last frame. It restarts the loop once both
 * stop. With signalExpansion the hint registers itself as the bar's receiver, so barExpansion can
 * end the calling sequence when the bar expands.
 */
using UnityEngine;
using System.Collections;

public class HandDragBar : HandMovements {

	public float displacement = 0.25f;
	public float endDisplacement = -1.0f;

	public float firstWait = 0.2f;
	public float transitionTime = 2.0f;
	public float secondWait = 0.2f;
	public float hiddenWait = 0.2f;
	public float startingHidden = 0.1f;
	public bool hideWhenDragBar = false;
	public BarDragInfo bar;
	public bool signalExpansion = false;
	[HideInInspector] public bool hidden = false;

	public InputObject inputObject;
	public Sprite baseTexture;
	public SequenceExpandBar caller;

	protected float lastExpansion;

	protected void Start() {
		// A negative endDisplacement means reuse the same value as displacement.
		if (this.endDisplacement < 0.0f) {
			this.endDisplacement = this.displacement;
		}
	}

	protected Vector2 getPoint(bool starting) {
		Rect size = this.bar.area;
		float x = size.x + (size.width / 2f);
		float y;
		if (starting) {
			// Example: with displacement 0.25 and an area at y 0 with height 100, the start is at
			// y 75 and, by default, the end at y 25.
			y = size.y + (size.height * (1.0f - this.displacement));
		} else {
			y = size.y + (size.height * this.endDisplacement);
		}
		return new Vector2(x, y);
	}

	protected override IEnumerator moveHand () {
		if (this.hideWhenDragBar)
			this.enabled = true;
		if (this.signalExpansion)
			this.bar.receiver = this;
		if (this.inputObject != null)
			this.inputObject.enabled = true;

		Vector2 start = this.getPoint(true);
		Vector2 stop = this.getPoint(false);

		this.loadHand(this.baseTexture);

		yield return this.wait(this.startingHidden);

		// the infinite loop
		while (true) {
			this.position = start;
			this.visible = true;
			yield return this.wait(this.firstWait);
			yield return this.move(this.linearMovement(start, stop), this.transitionTime);
			yield return this.wait(this.secondWait);
			this.visible = false;
			yield return this.wait(this.hiddenWait);
		}
	}

	void OnDisable() {
		base.StopAllCoroutines();
		this.visible = false;
		this.hidden = true;
	}

	protected void Update() {
		bool touching = Input.touchCount != 0;
		bool moving = this.bar.expansion != this.lastExpansion;
		this.lastExpansion = this.bar.expansion;
		if (touching || moving) {
			// hidden makes the stop and restart happen once per transition instead of every frame.
			if (!this.hidden) {
				this.hidden = true;
				base.StopAllCoroutines();
				this.visible = false;
			}
		}
		else {
			if (this.hidden) {
				this.hidden = false;
				base.StartCoroutine(this.moveHand());
			}
		}
	}

	protected void barExpansion(bool expanded) {
		if (this.bar.receiver == null)
			return;
		// Ignores the callback unless this instance is the registered receiver.
		if (this.bar.receiver.GetInstanceID() != this.GetInstanceID())
			return;

		if (!expanded)
			return;

		this.bar.receiver = null;
		if (this.inputObject != null)
			this.inputObject.enabled = false;
		if (this.caller != null)
			this.caller.ended = true;
	}

	public override void stopAnimation ()
	{
		base.stopAnimation ();
		this.enabled = false;
		this.lastExpansion = 1.0f;
	}
}
