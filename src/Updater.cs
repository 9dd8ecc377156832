/*
 * Counts LateUpdates after enable or update() until updateFrames have passed, and from then
 * updateDone reports true. update also restarts the optional waiter and broadcasts refresh to the
 * children.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Updater : MonoBehaviour {
	public UpdaterWaiter waiter;
	public MonoBehaviour[] updaterControls;
	public int updateFrames = 1;
	protected int framesDone = 0;
	
	protected void OnEnable() {
		framesDone = 0;
	}
	
	public void tryFastUpdate() {
		bool again = false;
		
		foreach(MonoBehaviour mb in updaterControls) {
			// Every entry must implement UpdaterControl or the cast throws; refresh is broadcast
			// only if at least one control changed.
			if (((UpdaterControl)mb).updated ()) {
				((UpdaterControl)mb).updateValue ();
				again = true;
			}
		}
		
		if(again) BroadcastMessage ("refresh", SendMessageOptions.DontRequireReceiver);
	}
	
	public void update() {
		if(waiter != null)
			waiter.start ();
		
		framesDone = 0;
		enabled = true;
		
		BroadcastMessage ("refresh", SendMessageOptions.DontRequireReceiver);
	}
	
	protected void LateUpdate() {
		if((++framesDone) >= updateFrames) {
			framesDone = updateFrames;
		}
	}
	
	public bool updateDone() {
		if(!gameObject.activeSelf) 
			return true;
		
		return framesDone >= updateFrames;
	}
}
