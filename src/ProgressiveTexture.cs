using UnityEngine;

/// <summary>
/// A texture shown in part: factor, from 0 to 1, goes to the property of its material that its
/// shader fills by.
/// </summary>
public class ProgressiveTexture : MonoBehaviour {
	public string property = "_Progress";

	public float factor {
		get { return this.GetComponent<Renderer>().material.GetFloat(this.property); }
		set { this.GetComponent<Renderer>().material.SetFloat(this.property, value); }
	}
}
