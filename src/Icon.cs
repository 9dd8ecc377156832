using UnityEngine;

/// <summary>
/// An icon the player drags; the objects it acts on get DragAction with its Action.
/// </summary>
public class Icon : MonoBehaviour {
	public class Action {
	}
}
