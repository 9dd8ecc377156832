using UnityEngine;

/// <summary>
/// A slot whose items may carry a Game: the item's game is inited, its object is placed in the
/// slot the game routes it to (this one unless the game says otherwise), then the game starts.
/// </summary>
public class SlotPositioningGames : SlotPositioning
{
	[HideInInspector]
	public SlotPositioning slotPositioningRoute;

	public override void addObject (ConnectedPrefab connected)
	{
		Game game = connected.GetComponent<Game> ();
		slotPositioningRoute = this;
		if (game != null)
			game.init (this);
		if (slotPositioningRoute == this)
			base.addObject (connected);
		else
			slotPositioningRoute.addObject (connected);
		if (game != null)
			game.start (this);
	}

	/// <summary>
	/// Takes away the object placed last, from the slot it was routed to.
	/// </summary>
	public override void removeObject ()
	{
		if (slotPositioningRoute == this || slotPositioningRoute == null)
			base.removeObject ();
		else
			slotPositioningRoute.removeObject ();
	}
}
