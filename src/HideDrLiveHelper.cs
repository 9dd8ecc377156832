/*
 * Opens the linked HideDrLive box while this object is enabled and hides it when disabled.
 */
using UnityEngine;

public class HideDrLiveHelper : MonoBehaviour {

	public HideDrLive box;

	protected void OnEnable () {
		this.box.enable();
	}
	
	protected void OnDisable () {
		this.box.disable();
	}
}
