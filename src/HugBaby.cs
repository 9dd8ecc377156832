using UnityEngine;

/// <summary>
/// The settings of hugging the baby that the help's hug step sets: whether it falls asleep, and
/// the least and most seconds before its crying stops.
/// </summary>
public class HugBaby : MonoBehaviour {
	public bool sleep;
	public float minimumStopCrying = 3;
	public float maximumStopCrying = 30;
}
