using UnityEngine;

/// <summary>
/// What an area does when an item is dropped on it; type is the kind of item it takes.
/// </summary>
public abstract class AreaActionBase : MonoBehaviour {
	public abstract InputHighlighterButton.DraggingType type { get; }

	public abstract void act();
}
