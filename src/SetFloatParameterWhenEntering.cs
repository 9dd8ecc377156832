/*
 * Sets a float parameter on an Animator when an object with the given tag enters a trigger or
 * collides with this object.
 */
using UnityEngine;

public class SetFloatParameterWhenEntering : MonoBehaviour {

    public Animator animator;
    public string tagName;
    public string parameterName;
    public float parameterValue;

    protected bool isPlayed = false;

    private void OnTriggerEnter(Collider other) {
        // With none assigned, the animator is looked up among the children.
        if (animator == null) {
            animator = GetComponentInChildren<Animator>();
        }
        isPlayed = true;
        // A missing animator only skips the call, so the lookup above is retried on each contact
        // until one is found.
        if (animator && other.gameObject.CompareTag(tagName)) {
            animator.SetFloat(parameterName,parameterValue);
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // Collisions reuse the trigger path with the other object's collider.
        OnTriggerEnter(collision.collider);
    }
}
