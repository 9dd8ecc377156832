using System.Collections;
using UnityEngine;

/// <summary>
/// The step that waits for the click that starts the camera movements (SignalClickToSequence), then
/// lets the camera turn.
/// </summary>
public class SequenceCameraMovements : SequenceAction {

	public CameraRotation movements;
	protected bool started;

	public void startMovements() {
		this.started = true;
	}

	public override IEnumerator act(SwapScene scene) {
		this.started = false;
		while (!this.started)
			yield return null;
		this.movements.enabled = true;
	}
}
