/*
 * Enables every behaviour in the array when the scene fades in; the null yield lets SwapScene's
 * fade pass carry on within the same frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneEnableBehaviours : SwapSceneAction
{
    public MonoBehaviour[] behaviours;
    protected override IEnumerator fadeIn()
    {
        foreach(var b in behaviours)
        {
            b.enabled = true;
        }
        yield return null;
    }
}
