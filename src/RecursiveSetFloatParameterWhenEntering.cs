/*
 * When an object with the given tag enters a trigger or collides, sets a float parameter on every
 * Animator under parent, which defaults to this object.
 */
using UnityEngine;

public class RecursiveSetFloatParameterWhenEntering : MonoBehaviour {
    public GameObject parent;
    public string tagName;
    public string parameterName;
    public float parameterValue;

    private Animator[] animators;

    private void OnTriggerEnter(Collider other) {
        if (parent == null) {
            parent = gameObject;
        }
        // Gathered once on first contact; animators added under parent later are not included.
        if (animators == null) {
            animators = parent.GetComponentsInChildren<Animator>();
        }
        if (other.gameObject.CompareTag(tagName)) {
            foreach (var animator in animators) {
                animator.SetFloat(parameterName, parameterValue);
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // Collisions reuse the trigger path with the other object's collider.
        OnTriggerEnter(collision.collider);
    }
}
