/*
 * Writes the name of each object that collides with this one to the console.
 */
using UnityEngine;

public class Cancellami : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log(collision.gameObject.name);
    }
}
