/*
 * On fade-in, sends startDataSync with force to this object and its ancestors; objects without a
 * receiver are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartStopAutoSyncInFade : SwapSceneAction
{
    public bool force = true;
    
    protected override IEnumerator fadeIn()
    {
        SendMessageUpwards("startDataSync",force,SendMessageOptions.DontRequireReceiver);
        yield return null;
    }
}
