/*
 * Passes a selection on to buggyMover.swapScene, but only while the component is enabled.
 */
using UnityEngine;
using TouchGesture;

public class LoadSceneBuggy : MonoBehaviour
{
	public BuggyMover buggyMover;

	protected void Start ()
	{
	}

	public void ActionSelected ()
	{
		if (!enabled) {
			return;
		}
		buggyMover.swapScene ();
	}
}
