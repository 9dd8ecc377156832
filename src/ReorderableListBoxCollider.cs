using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The viewer's items in their order, by their box colliders.
/// </summary>
public class ReorderableListBoxCollider : MonoBehaviour, IEnumerable<BoxCollider> {
	public List<BoxCollider> list;

	public IEnumerator<BoxCollider> GetEnumerator() {
		return list.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}
}
