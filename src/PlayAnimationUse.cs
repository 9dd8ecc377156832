using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a clip when used and, as a back-stack element, plays it in reverse on back. Its object gets
/// startPlayAnimationUse(reverse) before and endPlayAnimationUse(reverse) after.
/// </summary>
public class PlayAnimationUse : MonoBehaviour, IBackStack
{
    /// <summary>
    /// The animation to play; the object's own when empty.
    /// </summary>
    public Animation target;
    public AnimationClip clip;

    protected bool played;

    public void act()
    {
        if (played)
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
        if (!played)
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
        SendMessage("startPlayAnimationUse", reverse, SendMessageOptions.DontRequireReceiver);
        if (target == null)
        {
            target = GetComponent<Animation>();
        }
        if (target != null && clip != null)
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
        SendMessage("endPlayAnimationUse", reverse, SendMessageOptions.DontRequireReceiver);
    }
}
