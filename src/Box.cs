using UnityEngine;

/// <summary>
/// A message box. Show makes one of type T from the Resources prefab named "Box." and T's name, in
/// the current scene, until the back button closes it.
/// </summary>
public class Box : MonoBehaviour, IBackStack {
	public TMPro.TMP_Text text;

	public static T Show<T>(string message) where T : Box {
		SwapScene scene = SwapScene.GetScene();
		T box = (Instantiate(Resources.Load("Box." + typeof(T).Name)) as GameObject).GetComponent<T>();
		box.transform.SetParent(scene.transform, false);
		box.text.text = message;
		scene.backStack.addToStack(box);
		return box;
	}

	bool IBackStack.back() {
		Destroy(gameObject);
		return true;
	}

	/// <summary>
	/// A box with only its message.
	/// </summary>
	public class Plain : Box {
	}
}
