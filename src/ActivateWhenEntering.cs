/*
 * Turns on `objectToActivate` when an object tagged `tagName` enters this object's trigger or
 * collides with it, either at once or after `time` seconds.
 */
using UnityEngine;

public class ActivateWhenEntering : MonoBehaviour
{
    public string tagName;
    public GameObject objectToActivate;
    public float time;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag(tagName))
        {
            // A `time` of zero or less activates in the same frame. Any other value schedules
            // `Setup` by its string name, so the method name must match.
            if(time <= 0f)
                Setup();
            else
                Invoke("Setup", time);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        OnTriggerEnter(collision.collider);
    }

    void Setup()
    {
        objectToActivate.SetActive(true);
    }
}
