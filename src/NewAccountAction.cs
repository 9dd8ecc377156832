/*
 * Loads scene (by default "Nursery") through swapScene's manager, skipped when that manager is
 * null.
 */
using UnityEngine;
using TouchGesture;

public class NewAccountAction : MonoBehaviour
{
	public SwapScene swapScene;
	public string scene = "Nursery";


	// Use this for initialization
	public void Start ()
	{
	}
	
	public void ActionSelected ()
	{
		if (swapScene.manager != null) {
			swapScene.manager.loadScene (scene);
		}
	}
}
