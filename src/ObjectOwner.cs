/*
 * Holds one owned object and saves it to, or restores it from, a string dictionary keyed by this
 * owner's index, placing restored objects through the SlotPositioning component.
 */
using System.Collections.Generic;
using UnityEngine;


public class ObjectOwner : MonoBehaviour {
	public string index;
	public ObjectViewerInfo owned;
	public ObjectCollection collection;
	public ObjectViewerInfo.Cathegory cathegory;
	
	public virtual void setup(ObjectOwnerCollection[] owners)
	{
		// Requires a SlotPositioning on the same GameObject.
		var positioning = this.GetComponent<SlotPositioning>();
		positioning.owners = owners;
	}
	
	public virtual void save(ref Dictionary<string, string> dict)
	{
		// With nothing owned, the key is left out, so loading leaves owned unchanged.
		if (this.owned != null)
			dict[this.index] = this.owned.index;
	}
	
	public virtual void load(Dictionary<string, string> dict)
	{
		try
		{
			// owned changes only after placement succeeds; a missing key or lookup failure raises
			// an exception that the catch ignores, leaving the owner as it was.
			ObjectViewerInfo newOwned = this.collection.getElement(dict[this.index]);
			this.GetComponent<SlotPositioning>().addObject(newOwned.GetComponent<ConnectedPrefab>());
			this.owned = newOwned;
		}
		catch
		{}
	}
	
}
