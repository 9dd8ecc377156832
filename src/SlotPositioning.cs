using UnityEngine;

/// <summary>
/// A place that holds one object: the copy of the connected prefab of the item put in it. The copy
/// is handed what it needs, then hears "instantiated"; it hears "deleted" before it goes.
/// </summary>
public class SlotPositioning : MonoBehaviour {
	[HideInInspector]
	public ObjectOwnerCollection[] owners;
	/// <summary>
	/// The slot holds an object, or one is on its way to it.
	/// </summary>
	[HideInInspector]
	public bool withObject;
	/// <summary>
	/// The ducks game that chose this slot; the duck put in it gets it.
	/// </summary>
	[HideInInspector]
	public Paperelle paperelle;

	protected GameObject current;

	public virtual void addObject(ConnectedPrefab connected) {
		removeObject();
		current = Instantiate(connected.prefab, transform);
		withObject = true;
		foreach (Paperella p in current.GetComponentsInChildren<Paperella>(true))
			p.paperelle = paperelle;
		current.SendMessage("instantiated", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void removeObject() {
		if (current != null) {
			current.SendMessage("deleted", SendMessageOptions.DontRequireReceiver);
			Destroy(current);
		}
		current = null;
		withObject = false;
	}
}
