/*
 * Runs a subclass's doWaiter coroutine and sets finished when it ends; start stops any run in
 * progress first, so finished follows the latest run.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public abstract class UpdaterWaiter : MonoBehaviour {
	public bool finished {
		get;
        protected set;
	}
	
	public void start() {
		StopAllCoroutines ();
		StartCoroutine (doWaiterHelper ());
	}
	
	protected IEnumerator doWaiterHelper() {
		finished = false;
		yield return StartCoroutine(doWaiter ());
		finished = true;
	}
	
	protected abstract IEnumerator doWaiter();
}
