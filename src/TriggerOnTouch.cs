/*
 * Fires the trigger on this object's Animator on a touch or left mouse click, only the first time
 * by default.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class TriggerOnTouch : MonoBehaviour {

    public string trigger;
    public bool justOneTime = true;

    Animator animator;
    bool touched = false;

    public void Update() {
        // touchCount stays above zero while a finger is down, so without justOneTime a touch fires
        // every frame, whereas the mouse check is true for one frame.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            Touched();
    }
    void Touched() {
        if (animator == null) {
            animator = GetComponent<Animator>();
        }
        if (justOneTime && touched) {
            return;
        }
        touched = true;
        animator.SetTrigger(trigger);
    }
}
