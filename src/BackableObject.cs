/*
 * When enabled, the object registers itself on its scene's back stack. When the stack pops it, it
 * plays a hide trigger or disables itself. The added flag stops it from being popped or removed
 * twice.
 */
using UnityEngine;

public class BackableObject : MonoBehaviour, IBackStack
{
    public string showTrigger = "Show";
    public string hideTrigger = "Hide";
    public Animator showHideAnimator;

    bool added = false;

    void OnEnable()
    {
        SwapScene.GetScene(transform).backStack.addToStack(this);
        added = true;
        
        if (showHideAnimator != null)
        {
            showHideAnimator.SetTrigger(showTrigger);
        }
    }

    void OnDisable()
    {
        if (added)
        {
            BackStack.getBackStack().removeElement(this);
        }
    }

    /// <summary>
    /// Returns false once the object has already been popped, so a second pop does nothing. With an
    /// animator, only the hide trigger fires and the component stays enabled.
    /// </summary>
    public bool back()
    {
        if (!added)
        {
            return false;
        }

        added = false;

        if (showHideAnimator != null)
        {
            showHideAnimator.SetTrigger(hideTrigger);
        }
        else
        {
            enabled = false;
        }

        return true;
    }

    public void Back()
    {
        BackStack.getBackStack().goBack(this);
    }
}
