/*
 * Forwards a named message to the target object, either sent to it alone or broadcast down its
 * hierarchy.
 */
using UnityEngine;

public class RouteMessagesToObject : MonoBehaviour
{
    public GameObject target;

    public void SendMessageToObject(string message) { target.SendMessage(message); }

    public void BroadcastMessageToObject(string message) { target.BroadcastMessage(message); }
}
