/*
 * One option of a MultipleChoiceSelector. It shows its selected state through an Image, and a
 * click asks the selector to select it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MultipleChoiceSingleElement : MonoBehaviour, IPointerClickHandler
{
	public int value;
	private bool selected;
	private Image selection;
	private MultipleChoiceSelector selector;

	public bool Selected {
		get {
			return selected;
		}
		set {
			// The Image is looked up lazily in the first child that has one, including that child
			// itself.
			if (selection == null) {
				foreach (Transform t in transform) {
					selection = t.GetComponentInChildren<Image> ();
					if (selection != null) {
						break;
					}
				}
			}
			selection.enabled = value;
			selected = value;
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if (selector == null) {
			selector = GetComponentInParent<MultipleChoiceSelector> ();
		}
		// A click on an already selected element is ignored. Otherwise the selector deselects the
		// previous element and sets this one through Selected.
		if (!Selected) {
			selector.Selected (value);
		}
	}
}
