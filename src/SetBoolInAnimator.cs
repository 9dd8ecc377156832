/*
 * Sets one animator bool on Start to true or false, or leaves it unchanged for AsIs, and exposes
 * SetParameter for UI events. SetParameter calls Start first, so it also works before Unity's
 * Start; the started flag makes the initial value apply only once.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SetBoolInAnimator : MonoBehaviour {

    public enum StartingValue {
        Enabled,
        Disabled,
        AsIs
    }

    public StartingValue startingValue = StartingValue.AsIs;
    public string parameter;

    private Animator animator;

    protected bool started;

    private void Start() {
        if (started) { return; }
        animator = GetComponent<Animator>();
        started = true;
        switch (startingValue) {
            case StartingValue.Enabled:
                SetParameter(true);
                break;
            case StartingValue.Disabled:
                SetParameter(false);
                break;
        }
    }

    public void SetParameter(bool value) {
        Start();
        animator.SetBool(parameter, value);
    }
}
