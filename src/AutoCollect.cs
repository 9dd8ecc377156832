/*
 * Starts collection of the `Collect` component on this object or its children each time the object
 * is enabled, with a delay of `timeToCollect` seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Collect))]
public class AutoCollect : MonoBehaviour
{
    public float timeToCollect = 1f;

    private void OnEnable()
    {
        GetComponentInChildren<Collect>().CollectObject(timeToCollect);
    }
}
