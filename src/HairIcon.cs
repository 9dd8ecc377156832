/*
 * Drives one icon in a hair bar from a single ObjectViewerInfo: the first entry in infos that can
 * be hair for the parent HairBar's setups is picked once and cached. refreshIcon runs on enable
 * and sets activable from ownership. It sets activated from the current hair flag, or the
 * accessory flag when additive. Both setters update the look and enable the InputObject only when
 * the icon is activable and either not activated or additive. Touching an activated icon removes
 * accessories from the bar; otherwise the bar sets up this hair.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchGesture;

[RequireComponent(typeof(Image))]
public class HairIcon : MonoBehaviour, ITouchGesture {

	public GameObject checkedObject;
	public ObjectViewerInfo[] infos;
	public Color normalColor = Color.white;
	public Color disabledColor = Color.gray;
	public int sortID;
	public bool additive;

	protected bool sampled = false;
	protected ObjectViewerInfo currentInfo;
	protected bool _activated = false;
	public bool activated {
		get {
			return this._activated;
		}
		protected set {
			this._activated = value;
			// An activated icon is also marked activable, though this setter leaves its colour
			// unchanged.
			if (value)
				this._activable = true;
			this.checkedObject.SetActive(value);
			this.GetComponent<InputObject>().enabled = this._activable && (!this._activated || this.additive);
		}
	}

	protected bool _activable = false;
	public bool activable {
		get {
			return this._activable;
		}
		protected set {
			this._activable = value;
			Color color = value ? this.normalColor : this.disabledColor;
			color.a = this.image.color.a;
			this.image.color = color;
			this.GetComponent<InputObject>().enabled = this._activable && (!this._activated || this.additive);
		}
	}


	protected Image image;
	protected HairBar hairBar;

	protected void setup() {
		if (this.image == null) {
			this.image = this.GetComponent<Image>();
			this.hairBar = this.GetComponentInParent<HairBar>();
		}
	}

	protected int currentHair;
	protected ObjectViewerInfo getCurrentInfo() {
		this.setup();
		// sampled is set even when nothing matches, so a null result is cached too and later calls
		// return null without searching again.
		if (this.sampled) {
			return this.currentInfo;
		} else {
			this.sampled = true;
			foreach (ObjectViewerInfo info in this.infos)
				if (info.canBeHair(this.hairBar.setups)) {
					this.currentInfo = info;
					return info;
				}
			return null;
		}
	}

	public bool setupIcon() {
		return this.getCurrentInfo() != null;
	}

	public void refreshIcon() {
		ObjectViewerInfo info = this.getCurrentInfo();
		if (info == null)
			return;

		this.activable = info.owned;
		this.activated = this.additive ? info.hairAccessoryCurrent : info.hairCurrent;
	}

	protected void OnEnable() {
		this.refreshIcon();
	}

	void ITouchGesture.act() {
		if (this._activated)
			this.hairBar.RemoveAccessories();
		else {
			this.hairBar.setupHair(this.getCurrentInfo(), this);
		}
	}
}
