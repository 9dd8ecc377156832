/*
 * When a collider tagged Pram touches this object, fires triggerId on the Animator of the Baby
 * under that collider's MovePram.
 */
using UnityEngine;

public class TriggerBabyInPramWhenEntering : MonoBehaviour {
    public string triggerId;

    private Animator animator;
    private bool played = false;

    private void OnTriggerEnter(Collider other) {
        // Resolved from the first contact whose parents hold a MovePram with a Baby below it, then
        // cached and reused for later contacts.
        if (animator == null && !played) {
            var pram = other.GetComponentInParent<MovePram>();
            if (pram == null) return;
            var baby = pram.GetComponentInChildren<Baby>();
            if (baby == null) return;
            animator = baby.GetComponentInChildren<Animator>();
        }
        if (animator == null) return;
        // Only the Pram-tagged collider fires, even after the animator is cached.
        if (other.gameObject.CompareTag("Pram")) {
            animator.SetTrigger(triggerId);
        }
    }

    private void OnCollisionEnter(Collision collision) {
        OnTriggerEnter(collision.collider);
    }
}
