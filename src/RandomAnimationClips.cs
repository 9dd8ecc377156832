/*
 * On entering the sub-state machine, sets the integer parameter to a random value from 0 to
 * numberOfAnimations - 1, 0 to 4 by default.
 */
using UnityEngine;

public class RandomAnimationClips : StateMachineBehaviour {
    public string parameterName = "AnimID";
    public int numberOfAnimations = 5;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash) {
        animator.SetInteger(parameterName, Random.Range(0, numberOfAnimations));
    }
}
