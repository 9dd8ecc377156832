/*
 * Describes one input mode: the behaviours, objects and drag buttons to switch on or off for it.
 * The InputManager on the same GameObject calls activate and deactivate as the profile is pushed
 * and popped. Activation resets both bars' disabled-button lists and then fills them from this
 * profile's disable lists. Deactivation applies the reverse settings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(InputManager))]
public class InputProfile : MonoBehaviour{
	public InputManager.Type profileType;
	public  MonoBehaviour[] behavioursToEnable;
	public  MonoBehaviour[] behavioursToDisable;
	public  GameObject[] objectsToEnable;
	public  GameObject[] objectsToDisable;
	public BarDragInfo barLeft;
	public BarDragInfo barRight;
	public ButtonDragInput[] buttonsToEnableLeft;
	public ButtonDragInput[] buttonsToDisableLeft;
	public ButtonDragInput[] buttonsToEnableRight;
	public ButtonDragInput[] buttonsToDisableRight;

	
	/// <summary>
	/// Every listed button is unselected; those to disable are added to the bar's disabled list.
	/// </summary>
	protected void setButton(ButtonDragInput button, BarDragInfo bar, bool enable){
		button.unselect ();
		if (!enable)
			bar.disabledButtons.Add (button.gameObject);
	}

	public void activate(bool fast = false){
		foreach (var elem in behavioursToEnable)
			elem.enabled = true;
		foreach (var elem in behavioursToDisable)
			elem.enabled = false;

		// The lists are replaced before the button loops, because setButton only appends to them.
		barLeft.disabledButtons = new List<GameObject> ();
		barRight.disabledButtons = new List<GameObject> ();
		foreach (var elem in objectsToEnable)
			elem.SetActive (true);
		foreach (var elem in objectsToDisable)
			elem.SetActive (false);
		// All four lists unselect their buttons; only the two disable lists add buttons to a bar's
		// disabled list.
		foreach (var elem in buttonsToEnableLeft)
			setButton (elem, barLeft, true);
		foreach (var elem in buttonsToDisableLeft)
			setButton (elem, barLeft, false);
		foreach (var elem in buttonsToEnableRight)
			setButton (elem, barRight, true);
		foreach (var elem in buttonsToDisableRight)
			setButton (elem, barRight, false);
		// Clears any selection on both bars once their disabled lists are final.
		barLeft.setActiveButton (null);
		barRight.setActiveButton (null);
	}

	/// <summary>
	/// Mirrors activate with every flag flipped, so the former enable lists become the disabled
	/// buttons; unlike activate, it does not reset the bars' active button.
	/// </summary>
	public void deactivate(){
		foreach (var elem in behavioursToEnable)
			elem.enabled = false;
		foreach (var elem in behavioursToDisable)
			elem.enabled = true;
		foreach (var elem in objectsToEnable)
			elem.SetActive (false);
		foreach (var elem in objectsToDisable)
			elem.SetActive (true);
		barLeft.disabledButtons = new List<GameObject> ();
		barRight.disabledButtons = new List<GameObject> ();
		foreach (var elem in buttonsToEnableLeft)
			setButton (elem, barLeft, false);
		foreach (var elem in buttonsToDisableLeft)
			setButton (elem, barLeft, true);
		foreach (var elem in buttonsToEnableRight)
			setButton (elem, barRight, false);
		foreach (var elem in buttonsToDisableRight)
			setButton (elem, barRight, true);
	}
}
