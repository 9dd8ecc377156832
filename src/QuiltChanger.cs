/*
 * Applies the quilt number of the picked object through quiltManager, then removes the object from
 * its slot.
 */
using UnityEngine;
using TouchGesture;

public class QuiltChanger : Game
{
	//Salviamo nel RoomData
	public QuiltManager quiltManager;
	protected ObjectViewerInfo info;

	protected void Awake ()
	{
		info = GetComponent<ObjectViewerInfo> ();
	}

	public override void start (SlotPositioningGames slotPositioning)
	{
		quiltManager.quilt = info.quiltNumber;
		slotPositioning.removeObject ();
	}
}
