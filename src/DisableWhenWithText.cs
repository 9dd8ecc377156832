/*
 * Each frame, enables the target behaviour only while the TextMeshPro text is null or empty.
 */
using System;

using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshPro))]
public class DisableWhenWithText : MonoBehaviour {
	public MonoBehaviour disable;
	protected TextMeshPro meshPro;

	protected void Start () {
		this.meshPro = this.GetComponent<TextMeshPro>();
	}
	
	protected void Update () {
		this.disable.enabled =
			String.IsNullOrEmpty(this.meshPro.text);
	}
}
