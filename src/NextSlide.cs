/*
 * When its touch gesture fires, sends the ButtonClicked message to this object and its ancestors.
 */
using UnityEngine;
using TouchGesture;

public class NextSlide : MonoBehaviour, TouchGesture.ITouchGesture
{
	void ITouchGesture.act ()
	{
		SendMessageUpwards("ButtonClicked");
	}
}
