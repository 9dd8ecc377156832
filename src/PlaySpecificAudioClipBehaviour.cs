/*
 * Plays its clip on the first AudioSource under the animator when the state is entered, and stops
 * that source when it is left.
 */
using UnityEngine;

public class PlaySpecificAudioClipBehaviour : StateMachineBehaviour {
    public AudioClip clip;
    /// <summary>
    /// Found under the animator on the first play or stop, then reused.
    /// </summary>
    protected AudioSource audioSource;
    public bool loop = true;

    private void Play(Animator animator) {
        if (audioSource == null)
            audioSource = animator.GetComponentInChildren<AudioSource>();
        // The assigned clip replaces whatever the source held, and the stop on exit applies to
        // whatever it is playing by then.
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.Play();
    }

    private void Stop(Animator animator) {
        if (audioSource == null)
            audioSource = animator.GetComponentInChildren<AudioSource>();
        audioSource.Stop();
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Play(animator);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Stop(animator);
    }
}
