/*
 * When the MediaPlayerCtrl on this object raises OnEnd, sends swapWithMessage to this object and
 * its ancestors, requiring a receiver.
 */
using UnityEngine;

[RequireComponent(typeof(MediaPlayerCtrl))]
public class SwapAfterVideo : MonoBehaviour
{
        protected void Awake()
    {
        GetComponent<MediaPlayerCtrl>().OnEnd += finished;
    }
    
    protected void finished()
    {
        SendMessageUpwards("swapWithMessage");
    }
}
