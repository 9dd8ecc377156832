/*
 * Adds `brake` to the `extraBrake` of the `MovePram` above a tagged collider when it enters this
 * trigger, and removes the same amount when it leaves, so overlapping zones add up.
 */
using UnityEngine;

public class BrakePramWhenEntering : MonoBehaviour
{
    public string tagName = "Pram";
    public float brake = 2.0f;


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(tagName))
        {
            other.GetComponentInParent<MovePram>().extraBrake += brake;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(tagName))
        {
            other.GetComponentInParent<MovePram>().extraBrake -= brake;
        }
    }
}
