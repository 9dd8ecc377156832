using System.Collections;
using UnityEngine;

/// <summary>
/// The washbasin: StartingClose leaves it open for the given seconds, then plays its closing clip.
/// </summary>
public class LavatoioAnimation : MonoBehaviour {
	public Animation target;
	public AnimationClip closeClip;

	public void StartingClose(float time) {
		this.StartCoroutine(this.close(time));
	}

	protected IEnumerator close(float time) {
		yield return new WaitForSeconds(time);
		this.target.Play(this.closeClip.name);
	}
}
