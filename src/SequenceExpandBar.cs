using System.Collections;
using UnityEngine;

/// <summary>
/// The step that shows the hand dragging the bar open and waits until the player opens it.
/// </summary>
public class SequenceExpandBar : SequenceAction {

	public HandDragBar hand;
	[HideInInspector] public bool ended;

	public override IEnumerator act(SwapScene scene) {
		this.ended = false;
		this.hand.caller = this;
		this.hand.startAnimation();
		while (!this.ended)
			yield return null;
		this.hand.stopAnimation();
	}

	public override void stop() {
		this.hand.stopAnimation();
	}
}
