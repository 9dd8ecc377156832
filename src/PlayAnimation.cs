using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a clip on act and, as a back-stack element, plays it in reverse on back. Its object gets
/// startPlayAnimation(reverse) before and endPlayAnimation(reverse) after. Locked, it does neither.
/// </summary>
public class PlayAnimation : MonoBehaviour, IBackStack
{
    /// <summary>
    /// The animation to play; the object's own when empty.
    /// </summary>
    public Animation target;
    public AnimationClip clip;
    public bool locked;
    /// <summary>
    /// The next play jumps to its end at once.
    /// </summary>
    public bool nextFast;

    protected bool played;

    /// <summary>
    /// The name of the messages its object gets, after "start" and "end".
    /// </summary>
    protected virtual string message
    {
        get { return "PlayAnimation"; }
    }

    public void act()
    {
        if (locked || played)
        {
            return;
        }
        played = true;
        BackStack.getBackStack().addToStack(this);
        StopAllCoroutines();
        StartCoroutine(play(false));
    }

    public bool back()
    {
        if (locked || !played)
        {
            return false;
        }
        played = false;
        StopAllCoroutines();
        StartCoroutine(play(true));
        return true;
    }

    protected IEnumerator play(bool reverse)
    {
        SendMessage("start" + message, reverse, SendMessageOptions.DontRequireReceiver);
        if (target == null)
        {
            target = GetComponent<Animation>();
        }
        if (target != null && clip != null && !nextFast)
        {
            target.Play(clip.name);
            var state = target[clip.name];
            state.speed = reverse ? -1 : 1;
            state.normalizedTime = reverse ? 1 : 0;
            while (target.IsPlaying(clip.name))
            {
                yield return null;
            }
        }
        else
        {
            yield return null;
        }
        SendMessage("end" + message, reverse, SendMessageOptions.DontRequireReceiver);
    }
}
