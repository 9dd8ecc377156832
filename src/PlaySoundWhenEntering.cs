/*
 * Plays an audio source when an object with the given tag enters a trigger or collides; collisions
 * can be limited by MovePram.HasHitSpeed.
 */
using UnityEngine;

public class PlaySoundWhenEntering : MonoBehaviour {
    public string tagName;

    public AudioSource audioSource;
    protected bool played = false;
    public bool hitOnlyWhenLoseCoin = true;
    private void OnTriggerEnter(Collider other) {
        Collide(other, false);
    }
    private void OnCollisionEnter(Collision collision) {
        Collide(collision.collider, true);
    }
    public void Collide(Collider other, bool collision) {
        // The lookup runs only on the first contact; afterwards played is set and a missing source
        // stays missing.
        if (audioSource == null && !played) {
            audioSource = GetComponent<AudioSource>();
        }
        played = true;
        if (audioSource == null) {
            return;
        }
        if (other.gameObject.CompareTag(tagName)) {
            // Trigger contacts pass false for collision, so a tag match always plays; HasHitSpeed
            // is only asked for collisions with hitOnlyWhenLoseCoin set.
            if (!hitOnlyWhenLoseCoin || !collision || other.GetComponentInParent<MovePram>().HasHitSpeed()) {
                audioSource.Play();
            }
        }
    }
}
