/*
 * When an object with the given tag enters a trigger or collides, fires triggerId on every
 * Animator under parent, which defaults to this object.
 */
using UnityEngine;

public class RecursiveTriggerWhenEntering : MonoBehaviour {
    public GameObject parent;
    public string tagName;
    public string triggerId;

    /// <summary>
    /// Filled once on the first contact, so animators added later are not reached.
    /// </summary>
    protected Animator[] animators;

    private void OnTriggerEnter(Collider other) {
        if (parent == null) {
            parent = gameObject;
        }
        if (animators == null) {
            animators = parent.GetComponentsInChildren<Animator>();
        }
        if (other.gameObject.CompareTag(tagName)) {
            foreach (var animator in animators) {
                animator.SetTrigger(triggerId);
            }
        }
    }

    private void OnCollisionEnter(Collision collision) {
        OnTriggerEnter(collision.collider);
    }
}
