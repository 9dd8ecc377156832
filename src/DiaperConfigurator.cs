/*
 * Sets up the sibling ObjectViewer from the first diaper objective that is in its time window, and
 * marks that objective done if the viewer is left away from object 0.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectViewer))]
public class DiaperConfigurator : MonoBehaviour {
	public ObjectiveDiaper[] objectives;
	protected ObjectViewer viewer;
	protected ObjectViewerInput input;
	protected ObjectiveDiaper currentObjective;

	protected void Awake() {
		// The guard lets OnEnable and act call this repeatedly without fetching the components
		// again.
		if (this.viewer != null)
			return;
		this.viewer = this.GetComponent<ObjectViewer>();
		this.input = this.GetComponent<ObjectViewerInput>();
	}

	protected void OnEnable() {
		this.Awake();
		bool anyInTime = false;
		currentObjective = null;
		foreach (var m in objectives)
			if (m.inTime) {
				currentObjective = m;
				anyInTime = true;
				break;
			}
		this.viewer.showOtherObjects = anyInTime;
		// With no objective due, the viewer centres object 1 and swiping is turned off.
		this.viewer.centralObject = anyInTime ? 0 : 1;
		this.viewer.likeIfOnlyOne = !anyInTime;
		this.input.swipeEnabled = anyInTime;
	}

	public void setupExpansionMessage() {
		this.act();
	}

	public void act() {
		this.OnEnable();
	}

	protected void OnDisable() {
		if (this.viewer.centralObject != 0 && this.currentObjective != null)
			this.currentObjective.done = true;
	}
}
