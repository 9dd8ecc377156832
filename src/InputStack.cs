using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns the scene's inputs off and back on. Calls of disableInputs before an enableInputs do not
/// nest: each one sets which inputs stay on, and enableInputs gives back every input that was on
/// before the first. It also knows the input element the player is using now.
/// </summary>
public class InputStack : MonoBehaviour
{
    protected class State
    {
        public List<InputObject> disabled = new List<InputObject>();
        public IList<InputObject> except;
        public bool includeBack;
    }

    protected State saved;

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
            else if (kept && state.disabled.Remove(i))
            {
                i.enabled = true;
            }
        }
    }

    /// <summary>
    /// Turns off every input but those in except (and, with includeBack, the back inputs), which
    /// come back on if an earlier call turned them off. Saved, it is undone by the next enableInputs.
    /// </summary>
    public void disableInputs(IList<InputObject> except = null, bool save = true, bool includeBack = false)
    {
        var state = saved ?? new State();
        state.except = except;
        state.includeBack = includeBack;
        disable(state);
        if (save)
        {
            saved = state;
        }
    }

    public void enableInputs()
    {
        if (saved == null)
        {
            return;
        }
        foreach (var i in saved.disabled)
        {
            if (i != null)
            {
                i.enabled = true;
            }
        }
        saved = null;
    }

    /// <summary>
    /// Applies the current disabling to inputs that appeared since.
    /// </summary>
    public void rescan()
    {
        if (saved != null)
        {
            disable(saved);
        }
    }
}
