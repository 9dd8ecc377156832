/*
 * Tracks one drag for CrawlAction. A ping arms it, and a later stop marks it completed. A stop
 * without a ping is ignored.
 */
using UnityEngine;

[RequireComponent(typeof(DragGesture))]
public class CrawlDragAction : MonoBehaviour, DragGesture.IDragGesture {
	[HideInInspector]
	public bool currentAction = false;
	[HideInInspector]
	public bool completedAction = false;

	void DragGesture.IDragGesture.drag(DragGesture.DragInfo info) {
		if (info.ping)
			this.currentAction = true;
		else if (info.stop && this.currentAction)
			this.completedAction = true;
	}
}
