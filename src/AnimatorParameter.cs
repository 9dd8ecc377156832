/*
 * Sets a named bool on the sibling Animator, fetched on first call and then cached.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorParameter : MonoBehaviour
{
    public string parameter;
    protected Animator animator;

    public void SetBool(bool b)
    {
        animator = animator ?? GetComponent<Animator>();
        animator.SetBool(parameter, b);
    }
}
