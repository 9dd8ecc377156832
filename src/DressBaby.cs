/*
 * Moves the baby between a dressing spot and its return target behind a fade, enabling or
 * disabling the dressing objects and behaviours and setting the dressing state. The start and end
 * handlers decide when to go. dressing follows the wash objective when followObjective is set, and
 * the move also happens for the illness objective or a fast transition. A reversed start locks
 * playAnimation until back() has faded in. In the tutorial, only the reparenting back happens.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DressBaby : MonoBehaviour {
	public bool dressing;
	public Transform child;
	public Transform target;
	public Transform backTarget;
	public FullscreenFade fadeCamera;
	public Ciuccio[] ciucci;
	public float fadeTime = 1;
	public GameObject[] objectsToEnable;
	public MonoBehaviour[] behavioursToEnable;
	public Objective washObjective;
	public PlayAnimation playAnimation;
	public bool followObjective = true;
	public IllnessObjective illnessObjective;

	protected bool nextFast;
	protected bool goDressing;

	protected void endPlayAnimation(bool reverse) {
		if (this.followObjective)
			this.dressing = !this.washObjective.current;
		if (!reverse)
			this.nextFast = this.playAnimation.nextFast;
		// Reversed ends never dress, and a forward end dresses only if going dressing or fast.
		if ((!this.goDressing && !this.nextFast) || reverse)
			return;
		this.StopAllCoroutines();
		this.StartCoroutine(this.dress());
	}

	protected void startPlayAnimation(bool reverse) {
		if (this.followObjective)
			this.dressing = !this.washObjective.current;
		this.goDressing = this.dressing || this.illnessObjective.current;
		if (!this.goDressing && !this.nextFast)
			return;
		// Only the reversed start proceeds, and it locks the animation until back finishes.
		if (reverse)
			this.playAnimation.locked = true;
		else
			return;
		this.returnBack();
	}

	public void returnBack() {
		this.StopAllCoroutines();
		this.StartCoroutine(this.back());
	}

	protected IEnumerator fade(bool fadeIn = true) {
		float startTime = Time.time;
		while (true) {
			yield return null;
			float t = Mathf.Clamp((Time.time - startTime) / this.fadeTime, 0, 1);
			if (!fadeIn)
				t = Mathf.Clamp(1 - t, 0, 1);
			this.fadeCamera.factor = t;
			if ((t >= 1 && fadeIn) || (t <= 0 && !fadeIn))
				yield break;
		}
	}

	protected IEnumerator dress() {
		var sequence = SwapScene.GetScene().GetComponent<Sequence>();
		foreach (var c in this.ciucci)
			c.delete();
		if (!sequence.tutorial) {
			// In a fast transition, the fade to black is skipped but the fade back still runs.
			if (!this.playAnimation.nextFast)
				yield return StartCoroutine(this.fade());
			this.child.parent = this.target;
			this.child.localPosition = Vector3.zero;
			this.child.localRotation = Quaternion.identity;
			var characterBase = this.child.GetComponentInChildren<CharacterBase>();
			var state = characterBase.state;
			state.dressing = true;
			characterBase.state = state;
			characterBase.setupAnimationNow(false);
			foreach (var o in this.objectsToEnable)
				o.SetActive(true);
			foreach (var o in this.behavioursToEnable)
				o.enabled = true;
			yield return StartCoroutine(this.fade(false));
		}
	}

	protected IEnumerator back() {
		var sequence = SwapScene.GetScene().GetComponent<Sequence>();
		if (!sequence.tutorial) {
			yield return StartCoroutine(this.fade());
			foreach (var o in this.objectsToEnable)
				o.SetActive(false);
			foreach (var o in this.behavioursToEnable)
				o.enabled = false;
		}
		this.child.parent = this.backTarget;
		this.child.localPosition = Vector3.zero;
		this.child.localRotation = Quaternion.identity;
		if (!sequence.tutorial) {
			var characterBase = this.child.GetComponentInChildren<CharacterBase>();
			var state = characterBase.state;
			state.dressing = false;
			characterBase.state = state;
			characterBase.setupAnimationNow(false);
			characterBase.goAwake(false, state);
		}
		if (!sequence.tutorial) {
			yield return StartCoroutine(this.fade(false));
			this.playAnimation.locked = false;
		}
	}
}
