/*
 * On init, hands the GameObject loaded from Resources under the name rockingChair to
 * rockingChairAction, then starts playAnimation.
 */
using UnityEngine;
using TouchGesture;

public class RockingChair : Game
{
	public PlayAnimation playAnimation;
	public RockingChairAction rockingChairAction;
	public string rockingChair;

	public override void init (SlotPositioningGames slotPositioning)
	{
		rockingChairAction.setup (Resources.Load<GameObject> (rockingChair));
		playAnimation.act ();
	}
}
