using UnityEngine;

/// <summary>
/// The state of the GUI below it: drLive is set while Dr. Live helps. change tells its GUISyncs to
/// match the state again.
/// </summary>
public class GUIInfo : MonoBehaviour {
	public bool drLive;

	public void change() {
		BroadcastMessage("updateSync", SendMessageOptions.DontRequireReceiver);
	}
}
