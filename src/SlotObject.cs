using UnityEngine;

/// <summary>
/// An item that goes in a slot; properties are the kinds of area it may be dropped on.
/// </summary>
public class SlotObject : MonoBehaviour {
	public InputHighlighterButton.DraggingType[] properties;
}
