/*
 * On fade-in, activates each direct child of this object, then broadcasts sceneCompletelyLoaded
 * down the hierarchy, where no receiver is required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnableInScene : SwapSceneAction
{
    protected override IEnumerator fadeIn()
    {
        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
        yield return null;
        BroadcastMessage("sceneCompletelyLoaded", SendMessageOptions.DontRequireReceiver);
    }
}
