/*
 * Destroys this GameObject when `DestroyObject` is called from an event or another script.
 */
using UnityEngine;

public class DestroyHelper : MonoBehaviour
{
    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
