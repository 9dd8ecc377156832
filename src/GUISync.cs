using UnityEngine;

/// <summary>
/// Marks an object of one state of the GUI: it matches while the GUIInfo above it (else the
/// scene's) has drLive as set here.
/// </summary>
public class GUISync : MonoBehaviour {
	public bool drLive;

	public bool match { get; protected set; }

	protected void OnEnable() {
		updateSync();
	}

	protected void updateSync() {
		GUIInfo info = GetComponentInParent<GUIInfo>();
		if (info == null)
			info = SwapScene.GetScene().GetComponentInChildren<GUIInfo>(true);
		match = (info != null && info.drLive) == drLive;
	}
}
