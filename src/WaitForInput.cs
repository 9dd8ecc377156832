/*
 * Base for steps that wait for a tap or for a drag to stop, after which Update calls action.
 * successiveWait chains steps: when changeWait returns true, swapWait disables this step and
 * enables and arms the next. activatedWait marks a step armed by its predecessor.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public abstract class WaitForInput : MonoBehaviour, TouchGesture.ITouchGesture, DragGesture.IDragGesture {
	[HideInInspector]
	public bool activatedWait;
	public WaitForInput successiveWait;
	protected InputObject input;
	protected bool canStop;
	public bool skipAnimation = true, autoSkipAnimation = true;

	protected void OnEnable() {
		canStop = false;
		
		if(!input)
			input = GetComponent<InputObject>();
		
		if(input) input.enabled = true;

		if(!activatedWait) {
			setWait();
		}
	}
	protected void OnDisable() {
		if(!input)
			input = GetComponent<InputObject>();

		if(input) input.enabled = false;
	}
	
	protected virtual bool changeWait() {
		return false;
	}

	/// <summary>
	/// A step that was not armed stays enabled only if autoSkipAnimation is set; an armed step is
	/// forced to skipAnimation so its Update runs.
	/// </summary>
	protected virtual void setWait() {
		skipAnimation = autoSkipAnimation;
		
		if (!activatedWait) {
			enabled = skipAnimation;
		}
        else {
			skipAnimation = true;
		}
		
		activatedWait = false;
	}
	protected void swapWait() {
		skipAnimation = false;
		activatedWait = false;
		
		enabled = false;
		if(successiveWait) {
			successiveWait.activatedWait = true;
			successiveWait.enabled = true;
			
			successiveWait.setWait ();
		}
	}
	
	protected abstract void action();
	
	#region Mono
	protected void Update() {
		// skipAnimation is cleared after action, so action does not repeat on later frames until
		// setWait runs again.
		if(!skipAnimation) return;
		
        if (changeWait() && successiveWait != null)
            swapWait();
        else if(canStop) {
            action();
            skipAnimation = false;
        }
	}
    #endregion

    #region Actions

    void TouchGesture.ITouchGesture.act() {
        canStop = true;
    }

    void DragGesture.IDragGesture.drag(DragGesture.DragInfo info) {
        if (info.stop)
            canStop = true;
    }
    #endregion
}
