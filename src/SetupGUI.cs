using UnityEngine;

/// <summary>
/// The GUI of the buttons below it; update sets every button up again now, copies taking the size
/// of the button they copy.
/// </summary>
public class SetupGUI : MonoBehaviour {

	public void update() {
		foreach (MyButton button in this.GetComponentsInChildren<MyButton>(true))
			button.forceSetupNow();
	}
}
