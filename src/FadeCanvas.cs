/*
 * Fades a CanvasGroup's alpha linearly at 1/fadeTime per second, then snaps it to 0 or 1 and runs
 * the optional callback. With fadeTime 0.5, alpha goes from 0 to 1 in 0.5 s. Fade cancels any
 * running fade, whose callback then never runs, and continues from the current alpha.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class FadeCanvas : MonoBehaviour {
	public float fadeTime = 1f;
	private CanvasGroup canvasGroup;

	IEnumerator CrossFadeAlpha(bool fadeIn, Action endAction) {
		if (this.canvasGroup == null)
			this.canvasGroup = this.GetComponent<CanvasGroup>();
		while (fadeIn ? this.canvasGroup.alpha < 1f : this.canvasGroup.alpha > 0f) {
			this.canvasGroup.alpha += (fadeIn ? 1 : -1) *
				(1f / this.fadeTime) * Time.deltaTime;
			yield return null;
		}
		this.canvasGroup.alpha = fadeIn ? 1 : 0;
		if (endAction != null)
			endAction();
	}

	public void Fade(bool fadeIn, Action endAction=null) {
		this.StopAllCoroutines();
		StartCoroutine(this.CrossFadeAlpha(fadeIn, endAction));
	}
}
