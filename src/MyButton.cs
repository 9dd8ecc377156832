/*
 * A screen button drawn with a GUITexture. It swaps pressed and normal textures, fades its alpha
 * in and out through a coroutine, and keeps an optional DropAreaRect matched to its touch area.
 * Positions are stored as screen fractions and read and written as pixels. A copyButton lets one
 * button take another's sizes at Start. Fading out for inactivity also disables the
 * InputController components on the object, except those in skipEnabling; any fade back in
 * re-enables them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

[RequireComponent(typeof(GUITexture))]
public class MyButton : MonoBehaviour {
	public struct DragInfo{
		public UnityEngine.GameObject button;
		public UnityEngine.Vector2 position;
	}
	public float fadeTime = 0.5f;
	public float dragFadeTime = 0.5f;
	/// <summary>
	/// Lowest alpha after an inactive fade is half this value.
	/// </summary>
	public float inactiveTransparence = 0.5f;
	/// <summary>
	/// Lowest alpha after a drag fade is half this value.
	/// </summary>
	public float dragTransparence = 0.5f;
	public Texture normalImage;
	public Texture pressedImage;
	public float sizeFactor = 1.0f;
	public bool activable = true;
	public float padding = 0.1f;
	public InputController[] skipEnabling;
	/// <summary>
	/// Applied in Awake through SetActive, so false deactivates the whole GameObject at once.
	/// </summary>
	public bool startActivated = true;
	public bool pressed;
	public bool currentSkipTransparence = false;
	public bool shadowButton = false;
	public MyButton copyButton = null;
	public MonoBehaviour[] disableOnAction;
	public UnityEvent OnClick;

	[HideInInspector]
	public bool endActivation = false;
	/// <summary>
	/// The value -1 means no fade has read the texture's alpha yet.
	/// </summary>
	protected float currentTransparence = -1;
	protected Rect _touchSize;
	protected Rect _size;
	protected DropAreaRect areaRect;
	public bool firstTime = true;
	protected bool activated = false;
	
	public bool skipTransparence
	{
		get{return currentSkipTransparence;}
		set
		{
			currentSkipTransparence = value;
			// The stored alpha is restored only once a fade has recorded one, so turning skipping
			// off shows the current fade level.
			if (!value && currentTransparence != -1)
			{
				var color = GetComponent<GUITexture>().color;
				color.a = currentTransparence;
				GetComponent<GUITexture>().color = color;
			}
		}
	}
	
	public Rect area
	{
		// The touch rectangle is stored relative to the button, so it is offset by the pixel
		// position.
		get {var p = position; return new Rect(p.x + _touchSize.x, position.y + _touchSize.y, _touchSize.width, _touchSize.height);}
	}

	public Rect size{
		get{ return GetComponent<GUITexture>().pixelInset;}
	}

	public Vector3 position{
		get{
			var vec = transform.position;
			// Transform coordinates are screen fractions, so x 0.25 on an 800-pixel-wide screen
			// reads as 200.
			return new Vector3(vec.x * Screen.width, transform.position.y * Screen.height, transform.position.z);
		}
		set{
			var vec = new Vector3 ();
			vec.x = value.x / Screen.width;
			vec.y = value.y / Screen.height;
			vec.z = value.z;
			transform.position = vec;
			// After moving, the drop area is rebuilt from the touch area and grown by padding
			// about the same center: 100 by 40 with padding 0.1 becomes 110 by 44.
			if (areaRect==null)
				areaRect = this.GetComponent<DropAreaRect>();
			if (areaRect!=null)
			{
				areaRect.rect = this.area;
				var center = areaRect.rect.center;
				areaRect.rect.width *= 1 + padding;
				areaRect.rect.height *= 1 + padding;
				areaRect.rect.center = center;
			}
		}
	}

	public Vector3 localPosition{
		get{
			var vec = transform.localPosition;
			return new Vector3(vec.x * Screen.width, transform.localPosition.y * Screen.height, vec.z);
		}
		set{
			var vec = new Vector3 ();
			vec.x = value.x / Screen.width;
			vec.y = value.y / Screen.height;
			vec.z = value.z;
			transform.localPosition = vec;
			if (areaRect==null)
				areaRect = this.GetComponent<DropAreaRect>();
			if (areaRect!=null)
			{
				areaRect.rect = this.area;
				var center = areaRect.rect.center;
				areaRect.rect.width *= 1 + padding;
				areaRect.rect.height *= 1 + padding;
				areaRect.rect.center = center;
			}
		}
	}

	public  Rect touchSize{
		get{ return _touchSize;}
	}
	
	private void Awake ()
	{
		// Shows the normal texture before the object may be deactivated by startActivated.
		unpressIcon ();
		areaRect = this.GetComponent<DropAreaRect>();
		this.activate (startActivated);
	}

	public void forceSetupNow(){
		if (copyButton!=null){
			// Copies the other button's unscaled size, so this button's own sizeFactor applies to
			// it.
			this.resizeTouchSizeIcon (copyButton.touchSize);
			this.resizeIcon (copyButton._size);
		}
		firstTime = false;
	}
	
	protected void Start ()
	{
		// When firstTime is false, copyButton is dereferenced here, so it must be assigned.
		if (firstTime || copyButton.isActiveAndEnabled){
			forceSetupNow();
		}
	}

	public void activate(bool a){
		gameObject.SetActive (a);
	}

	public void resizeIcon(Rect size){
		_size = size;
		// The unscaled rectangle is kept in _size; with sizeFactor 1.5, a size of (-32, -32, 64,
		// 64) becomes an inset of (-48, -48, 96, 96).
		GetComponent<GUITexture>().pixelInset = new Rect (size.xMin * this.sizeFactor, size.yMin * this.sizeFactor, size.width * this.sizeFactor, size.height * this.sizeFactor);
	}
	
	public void resizeTouchSizeIcon(Rect size){
		this._touchSize = size;
		if (areaRect == null)
			areaRect = this.GetComponent<DropAreaRect>();
		if (areaRect != null) {
			areaRect.rect = this.area;
			var center = areaRect.rect.center;
			areaRect.rect.width *= 1 + padding;
			areaRect.rect.height *= 1 + padding;
			areaRect.rect.center = center;
		}
	}

	public void pressIcon(bool press = true){
		pressed = press;
		if (press)
			GetComponent<GUITexture>().texture = pressedImage;
		else
			this.unpressIcon ();
		// These behaviours are disabled on both press and unpress.
		foreach (var elem in disableOnAction)
			elem.enabled = false;
	}

	public void unpressIcon(){
		GetComponent<GUITexture>().texture = normalImage;
	}

	public void fastSetInactive(){
		this.setInactive (0);
	}

	public void fastSetActive(){
		this.setActive (0);
	}
	
	public void setInactive(){
		this.setInactive (this.fadeTime);
	}
	
	public void setActive(){
		this.setActive (this.fadeTime);
	}

	public void setInactive(float time){
		doActivation (false, time);
	}

	public void setActive (float time){
		doActivation (true, time);
	}

	public void startDrag (float time = -1){
		// Passing false for inactive selects dragTransparence and leaves input enabled while
		// fading out.
		doActivation (false, time != -1?time:this.fadeTime, false);
	}
	
	public void stopDrag (float time = -1){
		doActivation (true, time != -1?time:this.fadeTime, false);
	}

	protected void doActivation(bool toActive, float time, bool inactive = true){
		// Cancels any fade already running, so two coroutines never move currentTransparence at
		// once.
		StopAllCoroutines ();
		StartCoroutine (activationCoroutine (toActive, time, inactive));
	}

	public void hide(bool h = true){
		GetComponent<GUITexture>().enabled = !h;
	}

	public void show(bool s = true){
		GetComponent<GUITexture>().enabled = s;
	}

	protected IEnumerator activationCoroutine(bool toActive, float time, bool inactive = true){

		var transparence = !inactive?dragTransparence:inactiveTransparence;
		// Only an inactive fade-out disables input; drag fades keep it.
		if (inactive && !toActive)
			inputEnabled(false);

		var color = this.GetComponent<GUITexture>().color;
		if (this.currentTransparence == -1)
			this.currentTransparence = color.a;
		while (true) {
			// Alpha moves by deltaTime divided by time each frame: time 0.5 at 0.02 seconds per
			// frame gives 0.04. A time of 0 jumps in a single step.
			float step = time != 0?Time.deltaTime / time:1;
			if (toActive)
			{
				// Fading in always ends at alpha 0.5, whichever transparency was used for fading
				// out.
				if (this.currentTransparence >= 0.5f)
				{
					this.currentTransparence = 0.5f;
					break;
				}
				this.currentTransparence = Mathf.Min(this.currentTransparence + step, 0.5f);
			}
			else
			{
				// From 0.5 with transparence 0.5, the target is 0.25, reached after about seven
				// frames at step 0.04.
				if (this.currentTransparence <= transparence / 2)
				{
					this.currentTransparence = transparence / 2;
					break;
				}
				this.currentTransparence = Mathf.Max(this.currentTransparence - step, transparence / 2);
			}
			if (!skipTransparence)
			{
				color.a = this.currentTransparence;
				this.GetComponent<GUITexture>().color = color;
			}
			yield return 0;
		}
		// Input comes back only after the fade-in finishes, including after stopDrag.
		if (toActive)
			inputEnabled(true);
		if (!skipTransparence)
		{
			// Writes the final value, because the loop exits before writing the clamped target.
			color.a = this.currentTransparence;
			this.GetComponent<GUITexture>().color = color;
		}
		
		// Set on the first finished fade and never cleared here.
		this.endActivation = true;
	}

	protected void inputEnabled(bool enable){
		foreach (var input in GetComponents<InputController>()){
			bool skip = false;
			foreach (var skipElement in skipEnabling)
				if (skipElement == input){
					skip = true;
					break;
				}
			if (skip)
				continue;
			input.enabled = enable;
		}
	}

}
