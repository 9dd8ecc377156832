using UnityEngine;

/// <summary>
/// A text of the open viewer shown only for the items that meet its condition (all, without one).
/// </summary>
public class ExtraText : MonoBehaviour {
	public InfoBoolValue condition;

	public bool matched { get; protected set; }

	public Renderer[] renderers {
		get {
			return GetComponentsInChildren<Renderer>(true);
		}
	}

	public TMPro.TMP_Text[] textMeshesPro {
		get {
			return GetComponentsInChildren<TMPro.TMP_Text>(true);
		}
	}

	public void match(ObjectViewerInfo info) {
		activate(condition == null || condition.computeValue(info));
	}

	public void activate(bool a) {
		matched = a;
		gameObject.SetActive(a);
	}
}
