/*
 * Base for the steps that SwapScene.fadeRoutine runs during a scene fade. level chooses the group,
 * and lower levels finish first. Subclasses override fadeIn, fadeOut or fade. A null yield means
 * continue within the same frame, and any other yield means wait one frame. RequireComponent
 * guarantees a SwapScene on the same object for the swapScene getter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(SwapScene))]
public abstract class SwapSceneAction : MonoBehaviour
{
    public float level;

    public float priority;

    protected SwapScene _swapScene;
    public SwapScene swapScene
    {
        get
        {
            if(_swapScene == null)
            {
                _swapScene = GetComponent<SwapScene>();
            }
            return _swapScene;
        }
    }

    /// <summary>
    /// Replays fadeOut or fadeIn step by step, passing each yielded value on unchanged so the null
    /// and non-null convention reaches fadeRoutine.
    /// </summary>
    public virtual IEnumerator fade(bool isFadeIn)
    {
        IEnumerator e;
        if(!isFadeIn)
        {
            e = fadeOut();
        }
        else
        {
            e = fadeIn();
        }
        while(e.MoveNext())
        {
            yield return e.Current;
        }
    }

    protected virtual IEnumerator fadeIn()
    {
        yield break;
    }

    protected virtual IEnumerator fadeOut()
    {
        yield break;
    }
}
