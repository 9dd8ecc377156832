using UnityEngine;

/// <summary>
/// Lets UnityEvents forward a named message to another object.
/// </summary>
public class RouteMessagesToObject : MonoBehaviour
{
    public GameObject target;

    protected void SendMessageToObject(string message) { target.SendMessage(message); }

    protected void BroadcastMessageToObject(string message) { target.BroadcastMessage(message); }
}
