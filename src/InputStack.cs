using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns the scene's inputs off and back on, nested: each enableInputs undoes the last saved
/// disableInputs. It also knows the input element the player is using now.
/// </summary>
public class InputStack : MonoBehaviour
{
    protected class State
    {
        public List<InputObject> disabled = new List<InputObject>();
        public IList<InputObject> except;
        public bool includeBack;
    }

    protected Stack<State> states = new Stack<State>();

    /// <summary>
    /// The element under the player's finger, or null.
    /// </summary>
    public InputSpecialization CurrentInputSpecialization { get; set; }

    protected IEnumerable<InputObject> sceneInputs()
    {
        var scene = GetComponentInParent<SwapScene>();
        return scene != null ? scene.GetComponentsInChildren<InputObject>() : FindObjectsOfType<InputObject>();
    }

    protected void disable(State state)
    {
        foreach (var i in sceneInputs())
        {
            bool kept = state.except != null && state.except.Contains(i) || state.includeBack && i.autoIncludeBack;
            if (i.enabled && !kept)
            {
                i.enabled = false;
                state.disabled.Add(i);
            }
        }
    }

    /// <summary>
    /// Turns off every input but those in except (and, with includeBack, the back inputs). Saved,
    /// it is undone by the next enableInputs.
    /// </summary>
    public void disableInputs(IList<InputObject> except = null, bool save = true, bool includeBack = false)
    {
        var state = new State { except = except, includeBack = includeBack };
        disable(state);
        if (save)
        {
            states.Push(state);
        }
    }

    public void enableInputs()
    {
        if (states.Count == 0)
        {
            return;
        }
        foreach (var i in states.Pop().disabled)
        {
            if (i != null)
            {
                i.enabled = true;
            }
        }
    }

    /// <summary>
    /// Applies the current disabling to inputs that appeared since.
    /// </summary>
    public void rescan()
    {
        if (states.Count > 0)
        {
            disable(states.Peek());
        }
    }
}
