/*
 * Fires triggerId on an Animator when an object with the given tag enters a trigger or collides
 * with this object.
 */
using UnityEngine;

public class TriggerWhenEntering : MonoBehaviour {

    public Animator animator;
    public string tagName;
    public string triggerId;
    
    private bool played = false;

    private void OnTriggerEnter(Collider other) {
        // The child lookup runs only on the first contact; if it finds nothing, later contacts
        // return early.
        if (animator == null && !played) {
            animator = GetComponentInChildren<Animator>();
        }
        played = true;
        if (animator == null) return;
        if (other.gameObject.CompareTag(tagName)) {
            animator.SetTrigger(triggerId);
        }
    }

    private void OnCollisionEnter(Collision collision) {
        OnTriggerEnter(collision.collider);
    }
}
