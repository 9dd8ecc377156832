using UnityEngine;

/// <summary>
/// A group of slots (ObjectOwners) kept together; each slot's SlotPositioning knows the groups.
/// </summary>
public class ObjectOwnerCollection : MonoBehaviour {
}
