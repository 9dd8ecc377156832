using UnityEngine;

/// <summary>
/// A button of the open viewer (one of its pushableGuis): pressed, the viewer swipes on to the
/// first item of its group.
/// </summary>
public class SwipeAction : MonoBehaviour {
	/// <summary>
	/// The groups a viewer lists its items in.
	/// </summary>
	public enum Cathegory {
		None, Clothes, Hair, Toys, Food, Diapers, Medicines
	}

	public Cathegory cathegory;
	[HideInInspector]
	public ObjectViewer viewer;

	protected void ActionSelected() {
		if (viewer == null || viewer.currentCathegory() == cathegory)
			return;
		int target = viewer.first(cathegory);
		if (target < 0)
			return;
		viewer.multiSwipe(ObjectViewer.Swipe.Right, viewer.expansionTime, viewer.count(viewer.centralObject, target, false));
	}
}
