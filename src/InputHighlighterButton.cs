using UnityEngine;

/// <summary>
/// A button that items are dragged from; properties are the kinds of area that the item it
/// gives now may be dropped on.
/// </summary>
public class InputHighlighterButton : MonoBehaviour {
	public enum DraggingType {
		SlotAccessories, Illness
	}

	public DraggingType[] properties;
}
