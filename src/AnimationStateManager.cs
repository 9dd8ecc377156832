using UnityEngine;

/// <summary>
/// Receives the animation events of clips (directly or through RouteAnimationEvent) and calls, on its own
/// object, the message named by the event's string parameter, with the event as its argument.
/// </summary>
public class AnimationStateManager : MonoBehaviour
{
    public void clipCall(AnimationEvent evt)
    {
        SendMessage(evt.stringParameter, evt);
    }
}
