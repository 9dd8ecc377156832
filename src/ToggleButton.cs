/*
 * Base toggle whose subclasses decide through IsSet whether it starts selected and what Set does
 * when it is chosen. An Animator, if present, mirrors the state through a "Selected" bool.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleButton : ExtendedMonoBehaviour
{
	protected Animator animator;
	Toggle toggle;
	protected bool skipNextSet;

	public bool changeStatusAtStart = true;

	protected virtual bool IsSet()
	{
		return false;
	}

	protected virtual void Set()
	{
	}
    void Start()
    {
		animator = GetComponent<Animator>();
        toggle = GetComponent<Toggle>();
        // && binds tighter than ||, so a toggle already on stays on even when changeStatusAtStart
        // is false.
        if (changeStatusAtStart && IsSet() || toggle.isOn)
        {
    	    toggle.isOn = true;
            if (animator) animator.SetBool("Selected", true);
        }

        // The listener is added after isOn is forced, so that startup change does not call Set.
        toggle.onValueChanged.AddListener(ChangeValue);
    }

    void OnPanelOpening()
    {
        if (toggle.isOn && !changeStatusAtStart) Set();
    }

	public void ChangeValue(bool set)
	{
    	// skipNextSet suppresses only one Set call and is cleared after every change.
    	if(set && !skipNextSet) Set();
    	if(animator) animator.SetBool("Selected", set);
		skipNextSet = false;
    }
}
