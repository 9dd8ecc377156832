/*
 * Wraps a UI Image's sprite, enabled state, z rotation and placement so hand-hint code can drive
 * it in screen pixels. Components are fetched lazily on first use. Position is kept as normalized
 * anchors: the setter divides pixels by the screen size and puts anchorMin and anchorMax at the
 * same point, and the getter multiplies anchorMin back.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class HandBase : MonoBehaviour {

	protected Image image;
	protected RectTransform rectTransform;
	private Canvas canvas;
	private Vector2 currentSize;
	private Vector2 invertedCurrentSize;


	public Canvas Canvas {
		get {
			if (this.canvas == null)
				this.canvas = this.GetComponentInParent<Canvas>();
			return this.canvas;
		}
	}

	/// <summary>
	/// Recomputes the reciprocals only when the screen size changes, so a resolution change is
	/// picked up on the next position access.
	/// </summary>
	private void SetupSize() {
		Vector2 screenSize = new Vector2(Screen.width, Screen.height);
		if (screenSize != this.currentSize) {
			this.currentSize = screenSize;
			this.invertedCurrentSize = new Vector2(1.0f / Screen.width, 1.0f / Screen.height);
		}
	}

	public Sprite sprite {
		get {
			if (this.image == null)
				this.image = this.GetComponent<Image>();
			// Reports the override sprite when one is set, which is what the setter writes.
			return this.image.overrideSprite != null ? this.image.overrideSprite : this.image.sprite;
		}
		set {
			if (this.image == null)
				this.image = this.GetComponent<Image>();
			this.image.overrideSprite = value;
		}
	}

	public float rotation {
		get {
			return this.transform.localEulerAngles.z;
		}
		set {
			Vector3 angles = this.transform.localEulerAngles;
			angles.z = value;
			this.transform.localEulerAngles = angles;
		}
	}

	public bool visible {
		get {
			if (this.image == null)
				this.image = this.GetComponent<Image>();
			return this.image.enabled;
		}
		set {
			if (this.image == null)
				this.image = this.GetComponent<Image>();
			this.image.enabled = value;
		}
	}

	public Vector2 position {
		get {
			if (this.rectTransform == null)
				this.rectTransform = this.GetComponent<RectTransform>();
			this.SetupSize();
			return Vector2.Scale(this.rectTransform.anchorMin, this.currentSize);
		}
		set {
			if (this.rectTransform == null)
				this.rectTransform = this.GetComponent<RectTransform>();
			this.SetupSize();
			// Example: on a 1920x1080 screen, pixel (960, 540) becomes anchor (0.5, 0.5).
			Vector2 anchor = Vector2.Scale(value, this.invertedCurrentSize);
			this.rectTransform.anchorMin = anchor;
			this.rectTransform.anchorMax = anchor;
		}
	}
}
