using UnityEngine;

/// <summary>
/// A place that holds one object: the copy of the connected prefab of the item put in it.
/// </summary>
public class SlotPositioning : MonoBehaviour {
	[HideInInspector]
	public ObjectOwnerCollection[] owners;

	protected GameObject current;

	public void addObject(ConnectedPrefab connected) {
		if (current != null)
			Destroy(current);
		current = Instantiate(connected.prefab, transform);
	}
}
