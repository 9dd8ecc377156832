/*
 * Loads sceneName through the manager of the SwapScene that contains this transform.
 */
using UnityEngine;
using TouchGesture;

public class LoadScene : MonoBehaviour
{
	public string sceneName;

	protected void Start ()
	{
	}

	public void ActionSelected ()
	{
		// When the component is disabled, the selection is ignored.
		if (!enabled) {
			return;
		}
		SwapScene.GetScene (transform).manager.loadScene (sceneName);
	}
}
