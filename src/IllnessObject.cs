using UnityEngine;

/// <summary>
/// A cure among the illness items: given to the baby, it is the cure of the illness objective,
/// for its disease.
/// </summary>
public class IllnessObject : MonoBehaviour {
	public string objectiveName = "illness";
	public int disease;

	public void act() {
		IllnessObjective objective = (IllnessObjective)SwapScene.GetScene().objectiveManager.objectives[this.objectiveName];
		objective.currentDisease = this.disease;
	}
}
