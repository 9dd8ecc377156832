using TouchGesture;
using UnityEngine;

/// <summary>
/// The back button: a tap closes the newest element of the back stack. During the tutorial it does
/// so only once permitInTutorial is set.
/// </summary>
public class BackButton : MonoBehaviour, ITouchGesture {
	public bool permitInTutorial;

	public void act() {
		Sequence sequence = SwapScene.GetScene(this.transform).GetComponentInChildren<Sequence>();
		if (sequence.tutorial && !this.permitInTutorial)
			return;
		BackStack.getBackStack().goBack();
	}
}
