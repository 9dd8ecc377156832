using UnityEngine;

/// <summary>
/// Marks a point of a model by number, for the tutorial hands that point at it.
/// </summary>
public class Reference : MonoBehaviour {
	public int reference;
}
