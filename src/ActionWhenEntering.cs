/*
 * Runs the `action` UnityEvent when something starts touching this object, either as a trigger or
 * as a collision, if that thing carries the `tagName` tag or `tagName` is empty.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActionWhenEntering : MonoBehaviour
{
    public string tagName;
    public UnityEvent action;


    private void OnTriggerEnter(Collider other)
    {
        if(string.IsNullOrEmpty(tagName) || other.gameObject.CompareTag(tagName))
        {
            action.Invoke();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions pass their collider to the trigger handler, so both kinds of contact use the
        // same tag rule.
        OnTriggerEnter(collision.collider);
    }
}
