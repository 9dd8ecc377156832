using UnityEngine;

/// <summary>
/// The baby in the high chair. A toy given to it there counts for the objective the toy is
/// connected to (its connectedObjectiveParameter names it), while that objective is current.
/// </summary>
public class HighChairAction : MonoBehaviour {
	public void addBonus(ObjectViewerInfo info) {
		if (string.IsNullOrEmpty(info.connectedObjectiveParameter))
			return;
		SwapScene.GetScene(transform).objectiveManager.objectives[info.connectedObjectiveParameter].tryDone();
	}
}
