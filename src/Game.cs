using UnityEngine;

/// <summary>
/// A small game an item sets going when a games slot (SlotPositioningGames) takes it: init before
/// its object is placed, where init may send it to another slot, start once it is placed.
/// </summary>
public class Game : MonoBehaviour
{
	public virtual void init (SlotPositioningGames slotPositioning)
	{
	}

	public virtual void start (SlotPositioningGames slotPositioning)
	{
	}
}
