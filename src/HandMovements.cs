/*
 * Base for hand hints animated by coroutines. Subclasses supply moveHand, which startAnimation
 * restarts by name after stopping everything and hiding the hand. move and wait start child
 * coroutines that moveHand can yield on in sequence.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class HandMovements : HandBase {

	protected void loadHand(Sprite hand) {
		this.sprite = hand;
	}

	protected delegate Vector2 MovementAction(float t);

	public virtual void stopAnimation() {
		this.StopAllCoroutines();
		this.visible = false;
	}

	public virtual void startAnimation() {
		this.stopAnimation();
		this.StartCoroutine("moveHand");
	}

	protected IEnumerator doMove(MovementAction action, float time) {
		float start = Time.time;
		float t = 0.0f;

		while (true) {
			this.position = action(t);
			yield return null;
			// The position is set once per frame and lands exactly on action(1) once the elapsed
			// time passes the duration.
			t = (Time.time - start) / time;
			if (t > 1.0f) {
				this.position = action(1.0f);
				break;
			}
		}
	}

	protected Coroutine move(MovementAction action, float time) {
		return this.StartCoroutine(this.doMove(action, time));
	}

	protected IEnumerator doWait(float time) {
		yield return new WaitForSeconds(time);
	}

	protected Coroutine wait(float time) {
		return this.StartCoroutine(this.doWait(time));
	}

	protected MovementAction linearMovement(Vector2 start, Vector2 stop) {
		return delegate(float t) {
			return Vector2.Lerp(start, stop, t);
		};
	}

	protected abstract IEnumerator moveHand();

}
