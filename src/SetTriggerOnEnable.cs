/*
 * Fires triggerId on this object's Animator each time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SetTriggerOnEnable : MonoBehaviour {

    public string triggerId;

    private void OnEnable() {
        GetComponent<Animator>().SetTrigger(triggerId);
    }
}
