using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The action a tapped pop-up sprite runs on this object.
/// </summary>
public class SpriteActionEvent : MonoBehaviour, TriggerActionSprite.Act
{
	public UnityEvent action;

	public void act()
	{
		action.Invoke();
	}
}
