/*
 * A GUITexture button for drag gestures. While a drag is over its padded screen rect it grows, and
 * when the drag ends inside the rect it sends ActionSelected to its own GameObject. generateRect
 * keeps the DropAreaRect in step with the texture's screen rect. When selfSufficient, enabling
 * fades it in and disabling fades it out. For the fade-out, OnDisable re-enables the component
 * until showHide finishes, and inDynamic keeps these calls from re-entering each other.
 */
using UnityEngine;
using System.Collections;
using TouchGesture;

[RequireComponent(typeof(DropAreaRect), typeof(DragGesture), typeof(GUITexture))]
public class PushableGUI : MonoBehaviour, DragGesture.IDragGesture
{
	public Camera referenceCamera;
	public float resizeFactor = 0.2f;
	public float resizeTime = 0.2f;
	public float leftPad = 5f;
	public float topPad = 5f;
	public float rightPad = 5f;
	public float bottomPad = 5f;
	public float showTime = 1f;
	[HideInInspector]
	public float nextShowTime = -1f;
	public float scalePadWithHeight;
	public bool selfSufficient;
	public MonoBehaviour[] enableWithObject;
	public MonoBehaviour[] enableWithObjectFast;
	[HideInInspector]
	public float nextShowCount;
	[HideInInspector]
	public bool dontShow = false;

	protected float size = 1f;
	protected Vector3 originalScale;
	protected Rect rect;
	protected bool isGrowing = false;
	protected DropAreaRect rectObj;

	protected bool _updated = false;
	protected GUITexture guiTexture;
	protected bool inDynamic;
	protected bool lastState;
	protected bool restoreImmediately = false;

	/// <summary>
	/// Public alpha 0 to 1 maps to color.a 0 to 0.5, so alpha 1 stores 0.5 and reading doubles it
	/// back.
	/// </summary>
	public float alpha {
		get {
			if (guiTexture == null) {
				guiTexture = GetComponent<GUITexture> ();
			}
			return guiTexture.color.a * 2f;
		}
		set {
			if (guiTexture == null) {
				guiTexture = GetComponent<GUITexture> ();
			}
			Color c = guiTexture.color;
			c.a = value / 2f;
			guiTexture.color = c;
		}
	}

	public bool updated {
		get {
			return _updated;
		}
		protected set {
			_updated = value;
		}
	}

	protected void Awake ()
	{
		originalScale = transform.localScale;
		guiTexture = GetComponent<GUITexture> ();
	}

	/// <summary>
	/// Re-captures the base scale that size multiplies, for use after the scale has been changed
	/// from outside.
	/// </summary>
	public void setupPushable ()
	{
		originalScale = transform.localScale;
	}

	public void generateRectMessage ()
	{
		generateRect (false);
	}

	public void generateRect (bool fast = false)
	{
		updated = true;
		bool enabledState = guiTexture.enabled;
		// The texture is enabled while its rect is measured, and its previous state is restored
		// afterwards.
		guiTexture.enabled = true;
		rect = guiTexture.GetScreenRect (referenceCamera);
		guiTexture.enabled = enabledState;
		float f = 1f;
		if (scalePadWithHeight != 0f) {
			// Pads scale with screen height: with padding 5, scalePadWithHeight 720 and a screen
			// 1440 high, f is 2 and each side grows by 10 pixels. A value of 0 leaves the pads in
			// raw pixels.
			f = Screen.height / scalePadWithHeight;
		}
		rect.xMin -= leftPad*f;
		rect.yMin -= topPad*f;
		rect.xMax += rightPad*f;
		rect.yMax += bottomPad*f;
		if (rectObj == null) {
			rectObj = GetComponent<DropAreaRect> ();
		}
		rectObj.rect = rect;
		if (!fast) {
			// The rect is computed once more on the next frame, in fast mode so it does not chain
			// again, to pick up layout changes since this call.
			StartCoroutine (nextGeneration ());
		}
	}

	protected IEnumerator nextGeneration ()
	{
		yield return false;
		generateRect (true);
	}

	/// <summary>
	/// Saves the enabled state when a viewer opens and restores it when the viewer closes.
	/// </summary>
	public void viewerChanged (bool opening)
	{
		if (opening) {
			lastState = enabled;
			enabled = false;
		} else {
			enabled = lastState;
		}
	}

	protected void OnEnable ()
	{
		if (inDynamic) {
			return;
		}
		// With dontShow set, the component turns itself straight back off.
		if (dontShow) {
			enabled = false;
			return;
		}
		generateRect ();
		if (selfSufficient && !restoreImmediately) {
			StartCoroutine (showHide (true));
		}
		restoreImmediately = false;
	}

	protected void OnDisable ()
	{
		if (inDynamic) {
			return;
		}
		inDynamic = true;
		// Re-enabling here keeps coroutines able to run for the fade-out. OnEnable then returns
		// early because inDynamic is already set.
		enabled = true;
		// When the object or a parent is deactivated no coroutine can run, so showing is skipped
		// on return.
		if (!gameObject.activeInHierarchy) {
			restoreImmediately = true;
			inDynamic = false;
		} else if (selfSufficient) {
			StartCoroutine (showHide (false));
		}
	}

	protected IEnumerator showHide (bool show)
	{
		if (!show) {
			//Disable at the very start
			foreach (MonoBehaviour m in enableWithObject) {
				m.enabled = false;
			}
			foreach (MonoBehaviour m in enableWithObjectFast) {
				m.enabled = false;
			}
		} else {
			guiTexture.enabled = true;
			foreach (MonoBehaviour m in enableWithObjectFast) {
				m.enabled = true;
			}
		}
		float time = Time.time;
		float totalTime = showTime;
		// When nextShowCount is positive, this one transition lasts nextShowTime and the count
		// drops by one; the count never goes below 0.
		if (nextShowCount-- > 0) {
			totalTime = nextShowTime;
		}
		if (nextShowCount < 0f) {
			nextShowCount = 0f;
		}
		while (Time.time - time < totalTime) {
			if (show) {
				// Alpha rises at the showTime rate even when totalTime differs. With showTime 1
				// and nextShowTime 0.5, the loop ends near alpha 0.5 and the line after it sets
				// the final value.
				alpha = (Time.time - time) / showTime;
			} else {
				alpha = 1f - (Time.time - time) / showTime;
			}
			yield return null;
		}
		alpha = show ? 1 : 0;
		if (show) {
			//Enable At the end
			foreach (MonoBehaviour m in enableWithObject) {
				m.enabled = true;
			}
		} else {
			guiTexture.enabled = false;
			// Disabling here calls OnDisable while inDynamic is still true, so it returns early;
			// inDynamic is then cleared.
			enabled = false;
			inDynamic = false;
		}
	}

	protected void elaborateInput (bool firstCall, bool inArea, bool end)
		//firstCall -> primo utilizzo dopo il reset (mostra o nascondi in base a inArea)
		//inArea -> si trova all'interno dell'area nella posizione di fine gesto (verosimilmente)
		//end -> il gesto è terminato (in tal caso inArea non ha valore)
	{
		// The size animation restarts on the first call, when the pointer crosses the rect edge,
		// or when the gesture ends. It grows only while inside and not ended.
		if (firstCall || isGrowing != inArea || end) {
			isGrowing = inArea;
			// The name form is needed because the coroutine is started by name.
			StopCoroutine ("doAnimation");
			StartCoroutine ("doAnimation", inArea && !end);
		}
	}

	void DragGesture.IDragGesture.drag (DragGesture.DragInfo info)
	{
		elaborateInput (info.start, rect.Contains (info.endPos), info.stop);
		if (info.stop && rect.Contains (info.endPos)) {
			// A drop inside the padded rect counts as a selection. Components such as LoadScene,
			// LoadSceneBuggy or NewAccountAction on the same object can handle it.
			SendMessage ("ActionSelected", SendMessageOptions.DontRequireReceiver);
		}
	}

	protected IEnumerator doAnimation (bool grow)
	{
		while (true) {
			yield return 0;
			// A full step from 1 to 1 + resizeFactor takes resizeTime seconds. With 0.2 and 0.2 at
			// 0.02 s per frame, size changes by 0.02 a frame, so it takes 10 frames.
			float factor = Time.deltaTime / resizeTime * resizeFactor;
			if (grow) {
				size += factor;
			} else {
				size -= factor;
			}
			size = Mathf.Clamp (size, 1f, 1f + resizeFactor);
			transform.localScale = originalScale * size;
			if (grow && size >= 1f + resizeFactor) {
				break;
			}
			if (!grow && size <= 1f) {
				break;
			}
		}
	}
}
