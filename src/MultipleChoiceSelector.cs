/*
 * Keeps exactly one MultipleChoiceSingleElement selected among the children, keyed by each
 * element's value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MultipleChoiceSelector : MonoBehaviour
{
	public int selectAtAwake;

	/// <summary>
	/// Built lazily, with inactive children included. When two elements share a value, the later
	/// one found replaces the earlier.
	/// </summary>
	private Dictionary<int,MultipleChoiceSingleElement> elements;
	private int value;
	
	/// <summary>
	/// Enumerating builds the map first if needed, so this works even before Awake.
	/// </summary>
	public IEnumerator Elements {
		get {
			SetupElements ();
			foreach (KeyValuePair<int,MultipleChoiceSingleElement> p in elements) {
				yield return p.Value;
			}
		}
	}
	
	private void SetupElements ()
	{
		if (elements == null) {
			elements = new Dictionary<int, MultipleChoiceSingleElement> ();
			foreach (MultipleChoiceSingleElement element in GetComponentsInChildren<MultipleChoiceSingleElement>(true)) {
				elements [element.value] = element;
			}
		}
	}
	
	private void Awake ()
	{
		SetupElements ();
		value = selectAtAwake;
		// Throws if no child has the selectAtAwake value.
		elements [value].Selected = true;
	}
	
	public void Selected (int newValue)
	{
		// Selecting the current value again does nothing.
		if (value == newValue) {
			return;
		}
		// The old element is cleared before value is reassigned. If newValue has no element, the
		// lookup throws after value has already changed.
		elements [value].Selected = false;
		(elements [value = newValue]).Selected = true;
	}
}
