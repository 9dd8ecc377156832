using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the scene's inputs off and back on, nested: each enableInputs undoes the last
/// disableInputs.
/// </summary>
public class InputStack : MonoBehaviour
{
    protected Stack<List<InputObject>> disabled = new Stack<List<InputObject>>();

    public void disableInputs(IList<InputObject> except = null, bool includeBack = false, bool fast = false)
    {
        var list = new List<InputObject>();
        foreach (var i in SwapScene.GetScene().GetComponentsInChildren<InputObject>())
        {
            if (i.enabled && (except == null || !except.Contains(i)))
            {
                i.enabled = false;
                list.Add(i);
            }
        }
        disabled.Push(list);
    }

    public void enableInputs()
    {
        if (disabled.Count == 0)
        {
            return;
        }
        foreach (var i in disabled.Pop())
        {
            if (i != null)
            {
                i.enabled = true;
            }
        }
    }
}
