/*
 * Destroys its GameObject Lifetime seconds after Start; Lifetime is static and shared by all
 * instances.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public static float Lifetime = 1f;

    void Start()
    {
        Invoke("DelayedDestroy", Lifetime);
    }

    void DelayedDestroy()
    {
        Destroy(gameObject);
    }
}
