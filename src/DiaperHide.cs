/*
 * Hiding remembers whether the diaper was active, so showing it again restores that state rather
 * than forcing it on.
 */
using UnityEngine;

public class DiaperHide : MonoBehaviour {
	public GameObject diaper;
	protected bool diaperShown = true;

	public void showDiaper(bool show) {
		if (!show)
			this.diaperShown = this.diaper.activeSelf;
		this.diaper.SetActive(show && this.diaperShown);
	}
}
