using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Relays the visibility callbacks Unity sends for this object's renderer into two events.
/// </summary>
public class TestVisibility : MonoBehaviour
{
    public UnityEvent onBecameVisible, onBecameInvisible;

	void OnBecameVisible()
	{
        onBecameVisible.Invoke();
	}

	void OnBecameInvisible()
	{
        onBecameInvisible.Invoke();
	}
}
