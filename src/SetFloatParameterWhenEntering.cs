using UnityEngine;

public class SetFloatParameterWhenEntering : MonoBehaviour {

    public Animator animator;
    public string tagName;
    public string parameterName;
    public float parameterValue;

    protected bool isPlayed = false;

    private void OnTriggerEnter(Collider other) {
        // After the first contact, the animator is looked up again on every contact, replacing any
        // assigned one.
        if (animator == null || isPlayed) {
            animator = GetComponentInChildren<Animator>();
        }
        isPlayed = true;
        if (animator && other.gameObject.CompareTag(tagName)) {
            animator.SetFloat(parameterName,parameterValue);
        }
    }

    private void OnCollisionEnter(Collision collision) {
        OnTriggerEnter(collision.collider);
    }
}
