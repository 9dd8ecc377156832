/*
 * Animator state behaviour that writes `value` into the float parameter `parameter` of the
 * animator running the state, either when the state is entered or when it is left, as `changeMode`
 * selects.
 */
using UnityEngine;

public class ChangeFloatParameterBehaviour : StateMachineBehaviour
{

    public enum ChangeMode
    {
        OnEntering, OnExiting
    }

    public ChangeMode changeMode;
    public string parameter;
    public float value;


    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(changeMode == ChangeMode.OnEntering)
        {
            ChangeParameter(animator);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (changeMode == ChangeMode.OnExiting)
        {
            ChangeParameter(animator);
        }
    }

    protected void ChangeParameter(Animator animator)
    {
        animator.SetFloat(parameter, value);
    }
}
