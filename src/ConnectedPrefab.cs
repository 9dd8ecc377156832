using UnityEngine;

/// <summary>
/// On an item: the object that it puts in a slot.
/// </summary>
public class ConnectedPrefab : MonoBehaviour {
	public GameObject prefab;
}
