/*
 * Enables every component in the array when the scene fades in; the null yield lets SwapScene's
 * fade pass carry on within the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnableComponentsInFade : SwapSceneAction
{
    public MonoBehaviour[] components;
    protected override IEnumerator fadeIn()
    {
        foreach(var c in components)
        {
            c.enabled = true;
        }
        yield return null;
    }
}
