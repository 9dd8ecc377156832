/*
 * Forwards animation events received on this object to the assigned AnimationStateManager's
 * clipCall.
 */
using UnityEngine;

public class RouteAnimationEvent : MonoBehaviour
{
    public AnimationStateManager stateManager;
    public void clipCall(AnimationEvent evt)
    {
        stateManager.clipCall(evt);
    }
}
