/*
 * Plays or stops an audio source when a PlayAudio or StopAudio message carries this component's
 * clipName, as PlayAudioClipBehaviour sends through SendMessage.
 */
using UnityEngine;

public class PlayAudioClip : MonoBehaviour {
    public string clipName;
    public bool loop;
    public AudioSource audioSource;
    public AudioClip audioClip;
    public float delay;

    private void PlayAudio(string specificClipName) {
        // SendMessage reaches every component on the object, so each instance answers only to its
        // own name.
        if (clipName != specificClipName) return;
        if (audioSource == null)
            audioSource = GetComponentInChildren<AudioSource>();
        audioSource.loop = loop;
        // With no clip assigned, the source keeps the clip it already has.
        if (audioClip != null) {
            audioSource.clip = audioClip;
        }
        if (delay > 0) {
            audioSource.PlayDelayed(delay);
        } else {
            audioSource.Play();
        }
    }

    private void StopAudio(string specificClipName) {
        if (clipName != specificClipName) return;
        if (audioSource == null)
            audioSource = GetComponentInChildren<AudioSource>();
        audioSource.Stop();
    }
}
