using UnityEngine;

/// <summary>
/// A message box. Show makes one of type T from the Resources prefab named "Box." and T's name, in
/// the current scene, until the back button closes it. With translate the message is a text key;
/// closed is called when the box goes.
/// </summary>
public class Box : MonoBehaviour, IBackStack {
	public TMPro.TMP_Text text;

	protected System.Action closed;

	public static T Show<T>(string message, bool translate = false, System.Action closed = null) where T : Box {
		SwapScene scene = SwapScene.GetScene();
		T box = (Instantiate(Resources.Load("Box." + typeof(T).Name)) as GameObject).GetComponent<T>();
		box.transform.SetParent(scene.transform, false);
		box.text.text = translate ? scene.TranslatedString(message) : message;
		box.closed = closed;
		scene.backStack.addToStack(box);
		return box;
	}

	bool IBackStack.back() {
		Destroy(gameObject);
		if (closed != null)
			closed();
		return true;
	}

	/// <summary>
	/// A box with only its message.
	/// </summary>
	public class Plain : Box {
	}
}
