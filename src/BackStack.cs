using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's open elements, newest last; going back closes the newest one.
/// </summary>
public class BackStack : MonoBehaviour
{
    /// <summary>
    /// While set, going back does nothing.
    /// </summary>
    public bool locked;
    /// <summary>
    /// Set while the data is synchronized; going back waits for it.
    /// </summary>
    public bool blockForSync;

    protected List<IBackStack> stack = new List<IBackStack>();

    public static BackStack getBackStack()
    {
        return SwapScene.GetScene().backStack;
    }

    public void addToStack(IBackStack element)
    {
        stack.Remove(element);
        stack.Add(element);
    }

    public void removeElement(IBackStack element)
    {
        stack.Remove(element);
    }

    /// <summary>
    /// Closes the newest element; it stays when it refuses.
    /// </summary>
    public void goBack()
    {
        if (stack.Count > 0)
        {
            goBack(stack[stack.Count - 1]);
        }
    }

    public void goBack(IBackStack element)
    {
        if (locked || blockForSync || !stack.Contains(element))
        {
            return;
        }
        if (element.back())
        {
            stack.Remove(element);
        }
    }
}
