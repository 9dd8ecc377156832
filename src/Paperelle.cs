/*
 * Game that places its duck in a random free slot and marks its objective done on request.
 */
using UnityEngine;
using System;
using System.Linq;
using TouchGesture;

[RequireComponent(typeof(AudioSource))]
public class Paperelle : Game
{
	public SlotPositioning[] slots;
	public Objective objective;
	protected System.Random r = new System.Random ();

	public void objectiveSetup ()
	{
		// Called from Paperella.act; the objective is marked done only while it is the current
		// one.
		if (objective != null && objective.current) {
			objective.done = true;
		}
	}

	public override void init (SlotPositioningGames slotPositioning)
	{
		// Free slots are shuffled by random sort keys. The first one becomes occupied, is linked
		// to this object and becomes the route. With no free slot, nothing changes.
		SlotPositioning[] alts = slots.Where (x => !x.withObject).OrderBy (x => r.Next (0,slots.Length)).ToArray ();
		if (alts.Length == 0) {
			return;
		}
		alts [0].withObject = true;
		alts [0].paperelle = this;
		slotPositioning.slotPositioningRoute = alts [0];
	}
}
