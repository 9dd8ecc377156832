using UnityEngine;

/// <summary>
/// A plane over the screen behind the open viewer. transparence is how much it shows: 0 hidden,
/// 1 shown.
/// </summary>
public class FullscreenPlane : MonoBehaviour {
	public float transparence {
		get {
			return GetComponent<Renderer>().material.color.a;
		}
		set {
			Renderer r = GetComponent<Renderer>();
			Color c = r.material.color;
			c.a = value;
			r.material.color = c;
			r.enabled = value > 0;
		}
	}
}
