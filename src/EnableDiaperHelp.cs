/*
 * After a delay once enabled, turns on the sibling MoveHandBase hint and shows one help element,
 * if the checks pass. Disabling cancels the pending check and turns the hand off.
 */
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(MoveHandBase))]
public class EnableDiaperHelp : MonoBehaviour {

	public float enableAfterSeconds = 3.0f;
	public HelpAction helpAction;
	public HelpElement helpElement;
	public ObjectiveDiaper[] objectives;

	void OnEnable () {
		this.Invoke("Setup", this.enableAfterSeconds);
	}
	
	MoveHandBase hand;
	void Setup() {
		if (this.hand == null) {
			this.hand = this.GetComponent<MoveHandBase>();
		}
		bool enable = true;
		// Any returns false for an empty objectives array, so with no objectives the help never
		// shows.
		enable &= this.objectives.Any((ObjectiveDiaper o) => o.inTime);
		GameData gameData = (GameData) SwapScene.GetScene(this.transform).data["game"].data;
		enable &= !gameData.diaperHelpDone;

		if (enable) {
			this.hand.enabled = true;
			this.helpAction.ShowElement(this.helpElement);
		}
	}

	void OnDisable () {
		this.CancelInvoke("Setup");
		if (this.hand == null) {
			this.hand = this.GetComponent<MoveHandBase>();
		}
		this.hand.enabled = false;
	}
}
