using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the scene's sequences of steps; tutorial is set while the tutorial runs. A sequence run
/// withBack can be left with the back button: its steps stop, the running one undoes its effects,
/// and it ends at once.
/// </summary>
public class Sequence : MonoBehaviour, IBackStack
{
    public bool tutorial;
    public bool withBack;

    protected HelpAction helpAction;
    protected SequenceAction running;

    /// <summary>
    /// Runs the steps one after the other, each from its start to its end, then tells helpAction.
    /// </summary>
    public void executeActions(SequenceAction[] actions, HelpAction helpAction)
    {
        this.helpAction = helpAction;
        if (withBack)
            BackStack.getBackStack().addToStack(this);
        StartCoroutine(execute(actions));
    }

    protected IEnumerator execute(SequenceAction[] actions)
    {
        SwapScene scene = SwapScene.GetScene(transform);
        foreach (SequenceAction action in actions)
            yield return StartCoroutine((running = action).act(scene));
        BackStack.getBackStack().removeElement(this);
        helpAction.terminated();
    }

    public bool back()
    {
        StopAllCoroutines();
        running.stop();
        helpAction.terminated();
        return true;
    }
}
