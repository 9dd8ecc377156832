/*
 * Loops the hug animation from OnEnable, and stopCrying swaps that loop for a stop-crying sequence
 * that clears the crying flag. stopCrying stops all of this behaviour's coroutines first, so the
 * hug loop cannot requeue its clip afterwards.
 */
using UnityEngine;
using System.Collections;

public class HugAction : MonoBehaviour
{
	public string animationName;
	public string stopCryingAnimationName;
	public CharacterBase characterBase;

	protected void OnEnable ()
	{
		StartCoroutine (doAnimation ());
	}

	protected IEnumerator doAnimation ()
	{
		Character character = GetComponent<Character> ();
		float length = character.animationLength (animationName);
		while (true) {
			// Each pass clears the queue and requeues the clip, then waits one clip length, so the
			// clip restarts as soon as it ends.
			character.resetAnimations (true);
			character.appendAnimation (animationName, -1f, 0f, false);
			yield return new WaitForSeconds (length);
		}
	}

	public void stopCrying ()
	{
		StopAllCoroutines ();
		StartCoroutine (doStopCrying ());
	}

	public IEnumerator doStopCrying ()
	{
		Character character = GetComponent<Character> ();
		float length = character.animationLength (stopCryingAnimationName);
		if (characterBase == null) {
			characterBase = GetComponent<CharacterBase> ();
		}
		CharacterBase.State state = characterBase.state;
		// The state is read, changed and written back through the property only when crying is
		// set.
		if (state.crying) {
			state.crying = false;
			characterBase.state = state;
		}
		// The clip is replayed until the Character component is enabled, and characterBase is
		// enabled after each clip length.
		while (!character.enabled) {
			character.resetAnimations (true);
			character.appendAnimation (stopCryingAnimationName, -1f, 0f, false);
			yield return new WaitForSeconds (length);
			characterBase.enabled = true;
		}
	}
}
