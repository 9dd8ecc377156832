using System.Collections;
using UnityEngine;
using TouchGesture;

/// <summary>
/// Hugging the baby: a tap while it cries takes it in arms. The hug action plays the crying until,
/// after a time between minimumStopCrying and maximumStopCrying seconds, the baby calms down;
/// with sleep it then falls asleep.
/// </summary>
public class HugBaby : MonoBehaviour, ITouchGesture
{
	public HugAction hugAction;
	public bool sleep;
	public float minimumStopCrying = 3;
	public float maximumStopCrying = 30;

	void ITouchGesture.act ()
	{
		CharacterBase baby = hugAction.GetComponent<CharacterBase> ();
		if (baby.state.crying && !hugAction.enabled)
			StartCoroutine (hug (baby));
	}

	/// <summary>
	/// The character gives way to the hug action while the baby is in arms, and takes over again
	/// once it has calmed down.
	/// </summary>
	protected IEnumerator hug (CharacterBase baby)
	{
		baby.enabled = false;
		hugAction.enabled = true;
		yield return new WaitForSeconds (Random.Range (minimumStopCrying, maximumStopCrying));
		hugAction.stopCrying ();
		while (!baby.enabled)
			yield return null;
		hugAction.enabled = false;
		if (sleep) {
			CharacterBase.State state = baby.state;
			state.sleeping = true;
			baby.state = state;
		}
	}
}
