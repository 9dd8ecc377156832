/*
 * On entering or leaving its state, sends PlayAudio or StopAudio with clipName to the animator's
 * object, where PlayAudioClip handles it.
 */
using UnityEngine;

public class PlayAudioClipBehaviour : StateMachineBehaviour {

    public string clipName;
    public bool playAtExit;
    public bool stopInstead;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // playAtExit picks which callback sends; stopInstead picks the message.
        if (!playAtExit)
            animator.SendMessage(stopInstead ? "StopAudio" : "PlayAudio", clipName);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (playAtExit)
            animator.SendMessage(stopInstead ? "StopAudio" : "PlayAudio", clipName);
    }
}
