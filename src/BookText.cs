using System.Linq;
using UnityEngine;

/// <summary>
/// A page of the book: its Updaters fill the texts. The page counts as updated once its own
/// frames and every updater's frames have passed since the last rebuild.
/// </summary>
public class BookText : MonoBehaviour {
	public Updater[] updaters;
	public int updateFrames = 1;
	protected int framesDone = 0;
	
	public bool updated {
		get {
			return framesDone >= updateFrames && updaters.All (u => u.updateDone ());
		}
	}
	
	/// <summary>
	/// The page waits its frames again before it counts as updated.
	/// </summary>
	public void resetFrames() {
		framesDone = 0;
	}
	
	/// <summary>
	/// Rebuilds the page from the values that changed.
	/// </summary>
	public void update() {
		foreach(Updater u in updaters)
			u.tryFastUpdate ();
	}
	
	/// <summary>
	/// Every updater starts over, with its waiter.
	/// </summary>
	public void updateAll() {
		resetFrames ();
		
		foreach(Updater u in updaters)
			u.update ();
	}
	
	protected void LateUpdate() {
		if(framesDone < updateFrames)
			framesDone++;
	}
}
