/*
 * Activates objectToEnable when draggedObject is invoked. It never deactivates it.
 */
using UnityEngine;

public class EnableOnDraggedObject : MonoBehaviour {
	public GameObject objectToEnable;

	protected void draggedObject() {
		this.objectToEnable.SetActive(true);
	}
}
