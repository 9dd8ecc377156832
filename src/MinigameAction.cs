/*
 * Runs a minigame behind a full-screen fade. The screen is faded to opaque, bars, pacifiers and
 * help are changed, an event is raised, and the screen is faded back. Start caches the back stack,
 * input stack and character. endPlayAnimationUse(false) narrows input to inputActives and starts
 * the minigame. startPlayAnimationUse(true) stops it again. currentAnimation holds whichever
 * sequence is running, so a new request replaces the old one.
 */
using UnityEngine;
using System.Collections;
using TouchGesture;
using UnityEngine.Events;

public class MinigameAction : MonoBehaviour
{
	public float fadeTime = 1f;

	public UnityEvent onStart;
	public UnityEvent onStop;
	public Transform child;
	public HelpAction helpAction;
	public FullscreenFade fadeCamera;
	public BarDragInfo[] bars;
	public Ciuccio[] ciucci;
	public InputObject[] inputActives;

	private InputStack inputStack;
	private CharacterBase characterBase;
	private IEnumerator currentAnimation;
	private BackStack backStack;

	protected void Start ()
	{
		backStack = BackStack.getBackStack ();
		SwapScene scene = SwapScene.GetScene (transform);
		inputStack = scene.inputStack;
		characterBase = child.GetComponentInChildren<CharacterBase> ();
	}

	protected void Setup (bool show)
	{
		if (helpAction != null) {
			// Help is switched off while the minigame is shown and back on when it ends.
			helpAction.actived = !show;
		}
	}

	/// <summary>
	/// Drives fadeCamera.factor from 0 to 1 over fadeTime, or from 1 to 0 when fading out. With
	/// fadeTime 1, after 0.25 s the factor is 0.25 on a fade-in and 0.75 on a fade-out. The back
	/// stack is locked at the start of a fade-in and unlocked only when a fade-out reaches 0.
	/// </summary>
	protected IEnumerator Fade (bool fadeIn = true)
	{
		float time = Time.time;
		if (fadeIn) {
			backStack.locked = true;
		}
		do {
			yield return null;
			float t = Mathf.Clamp ((Time.time - time) / fadeTime, 0f, 1f);
			if (!fadeIn) {
				t = Mathf.Clamp (1f - t, 0f, 1f);
			}
			fadeCamera.factor = t;
			if (t >= 1f && fadeIn == true || t <= 0f && !fadeIn) {
				if (!fadeIn) {
					backStack.locked = false;
				}
				yield break;
			}
		} while (true);
	}

	protected void endPlayAnimationUse (bool reverse)
	{
		if (reverse) {
			inputStack.enableInputs ();
		} else {
			inputStack.disableInputs (inputActives, true, true);
			if (currentAnimation != null) {
				StopCoroutine (currentAnimation);
			}
			currentAnimation = StartMinigame ();
			// StopAllCoroutines also ends any Fade still running from the previous sequence, so
			// two fades never fight over the factor.
			StopAllCoroutines ();
			StartCoroutine (currentAnimation);
		}
	}

	protected void startPlayAnimationUse (bool reverse)
	{
		if (reverse) {
			if (currentAnimation != null) {
				StopCoroutine (currentAnimation);
			}
			currentAnimation = StopMinigame ();
			StopAllCoroutines ();
			StartCoroutine (currentAnimation);
		}
	}

	protected IEnumerator StartMinigame ()
	{
		yield return StartCoroutine ("Fade", true);
		Setup (true);
		// Bars and pacifiers change only while the screen is fully faded, so the change is hidden.
		foreach (BarDragInfo i in bars) {
			i.instantExpansion (false);
		}
		foreach (Ciuccio c in ciucci) {
			c.delete ();
		}
		onStart.Invoke ();
		yield return StartCoroutine ("Fade", false);
	}

	protected IEnumerator StopMinigame ()
	{
		yield return StartCoroutine ("Fade", true);
		foreach (var i in bars) {
			i.instantExpansion (true);
		}
		Setup (false);
		// The character is allowed to cry again before onStop is raised.
		characterBase.canStartCry ();
		onStop.Invoke ();
		yield return StartCoroutine ("Fade", false);
	}
}
