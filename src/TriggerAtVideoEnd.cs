/*
 * Fires the trigger on the assigned animator when the MediaPlayerCtrl on this object raises OnEnd.
 */
using UnityEngine;

[RequireComponent(typeof(MediaPlayerCtrl))]
public class TriggerAtVideoEnd : MonoBehaviour {

    public Animator animator;
    public string trigger;

    MediaPlayerCtrl player;

    void Start() {
        player = GetComponent<MediaPlayerCtrl>();
        player.OnEnd += OnEnd;
    }

    void OnEnd() {
        animator.SetTrigger(trigger);
    }
}
