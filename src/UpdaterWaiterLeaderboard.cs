/*
 * Refreshes the leaderboard through the scene's PlayGames. It marks the child
 * SyncronizeTextWithLeaderboard components as updating and shows updatingObjects, then waits for
 * refreshLeaderboard. Afterwards it hides those objects, signals completion and redraws bookText.
 * The updating flag stops doUpdate from starting a second run.
 */
using UnityEngine;
using System.Collections;

public class UpdaterWaiterLeaderboard : UpdaterWaiter {
	public float updateTime = 60;
	public SwapScene scene;
	public BookText bookText;
	public Updater[] updaters;
	public GameObject[] updatingObjects;
	protected bool updating;
	
	public PlayGames playGames {
        get {
			return scene.playGames;
		}
	}
    public bool error {
        get; protected set;
    }
    protected override IEnumerator doWaiter() {
		// start() has stopped any earlier update run; this clears updating set by that run.
		updating = false;
		CancelInvoke ();
		
		foreach(SyncronizeTextWithLeaderboard sync in GetComponentsInChildren<SyncronizeTextWithLeaderboard>(true)) {
			sync.updating ();
		}
		
		bookText.resetFrames ();
		bookText.update ();
		
		foreach(GameObject go in updatingObjects) {
			go.SetActive (true);
		}
		
		yield return StartCoroutine(update ());
	}
	
	protected void doUpdate() {
		if(!updating)
			StartCoroutine(update ());
	}
	
	protected IEnumerator update() {
		updating = true;

        yield return StartCoroutine(playGames.refreshLeaderboard(err => {
            // error is set only when the refresh reports an error while the service is still
            // connected.
            error = err != null && playGames.isConnected();
        }));

        foreach (GameObject go in updatingObjects) {
			go.SetActive (false);
		}
		
		foreach(SyncronizeTextWithLeaderboard sync in GetComponentsInChildren<SyncronizeTextWithLeaderboard>(true)) {
			sync.waiterCompleted ();
		}
		
		// One frame passes after waiterCompleted before bookText is reset and redrawn.
		yield return null;
		
		bookText.resetFrames ();
		bookText.update ();
		
		updating = false;
	}
}
