/*
 * Lazily gathers every ObjectViewerInfo of one category from its own children and from the extra
 * elements, including inactive ones, and serves them by their index string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectCollection : MonoBehaviour {
	public ObjectViewerInfo.Cathegory cathegory;
	public Transform[] extraElements;
	protected Dictionary<string, ObjectViewerInfo> objects;
	protected bool initialized = false;
	
	public void setup()
	{
		// The scan runs once; objects added later are not picked up.
		if (initialized)
			return;
		var newObjects = new List<ObjectViewerInfo> ();
		foreach (var elem in GetComponentsInChildren<ObjectViewerInfo>(true))
		{
			if (this.cathegory == elem.cathegory)
				newObjects.Add (elem);
		}
		
		foreach (var elem in extraElements)
		{
			foreach (var elem2 in elem.GetComponentsInChildren<ObjectViewerInfo>(true))
			{
				if (this.cathegory == elem2.cathegory)
					newObjects.Add (elem2);
			}
		}
		
		// Two items with the same index make ToDictionary throw ArgumentException.
		this.objects = newObjects.ToDictionary(i => i.index, i=> i);
		initialized = true;
	}
	
	public ObjectViewerInfo getElement(string index)
	{
		this.setup ();
		// An unknown index throws KeyNotFoundException.
		return this.objects [index];
	}
	
}
