/*
 * Makes a light flicker by picking new random colour and intensity blends every frame, smoothed
 * against the previous frame's values.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(Light))]
public class ManipulateFlameBirthday : MonoBehaviour {
	public Color colorA;
	public Color colorB;
	public float lightA;
	public float lightB;
	public float oldColorWeight = 0.2f;
	public float oldLightWeight = 0.2f;
	
	protected IEnumerator Start () {
		var light = GetComponent<Light>();
		var random = new System.Random();
		var colorFactor = (float)random.NextDouble();
		var lightFactor = (float)random.NextDouble();
		while (true)
		{
			// Exponential smoothing: with weight 0.2, an old factor of 0.5 and a new random 1.0,
			// the result is 1.0 × 0.8 + 0.5 × 0.2 = 0.9.
			colorFactor = (float)random.NextDouble()*(1-oldColorWeight) + colorFactor * oldColorWeight;
			lightFactor = (float)random.NextDouble()*(1-oldLightWeight) + lightFactor * oldLightWeight;
			light.color = Color.Lerp(colorA, colorB, colorFactor);
			light.intensity = Mathf.Lerp(lightA, lightB, lightFactor);
			yield return null;
		}
	}
}
