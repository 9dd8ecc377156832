/*
 * Shifts a UI element horizontally by currentX from the anchored position it had at Start,
 * updating only when the value changes.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MoveIcon : MonoBehaviour
{
	protected UnityEngine.Vector2 position;
	public float currentX;
	protected float oldX;
	protected RectTransform rectTransform;
	
	protected void Start ()
	{
		rectTransform = GetComponent<RectTransform>();
		position = rectTransform.anchoredPosition;
	}
	
	private void Update ()
	{
		// oldX starts at 0, so a currentX of 0 needs no move; a base x of 100 with currentX 30
		// gives 130.
		if (oldX != currentX)
		{
			var pos = position;
			pos.x += currentX;
			oldX = currentX;
			rectTransform.anchoredPosition = pos;
		}
	}
}
