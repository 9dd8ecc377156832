using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fires the onTrigger event whenever its public EventTrigger method is called.
/// </summary>
public class TriggableEvent : MonoBehaviour
{
    public UnityEvent onTrigger;

    public void EventTrigger()
    {
        onTrigger.Invoke();
    }
}
