/*
 * Deactivates the animator's GameObject as soon as the animator leaves this state.
 */
using UnityEngine;

public class HideAfter : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
