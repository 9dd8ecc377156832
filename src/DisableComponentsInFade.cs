/*
 * Disables every component in the array when the scene fades out; the null yield lets SwapScene's
 * fade pass carry on within the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisableComponentsInFade : SwapSceneAction
{
    public MonoBehaviour[] components;
    protected override IEnumerator fadeOut()
    {
        foreach(var c in components)
        {
            c.enabled = false;
        }
        yield return null;
    }
}
