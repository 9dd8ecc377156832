/*
 * When the animator leaves this state, freezes it by setting its speed to zero and destroys its
 * GameObject after `timeForDestroy` seconds.
 */
using UnityEngine;

public class DestroyAfter : StateMachineBehaviour
{
    public float timeForDestroy;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.speed = 0f;
        Destroy(animator.gameObject, timeForDestroy);
    }

}
