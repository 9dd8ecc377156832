/*
 * Shows a coin, parent-point or happiness-point count with an inline quad icon and pulses its
 * colour and size when the value changes. Update polls the data every frame and writes a changed
 * value at once, then starts animate. animate eases to the end look and back, then waits out a
 * cooldown, and ignores calls made while it runs. finalize moves extraPoints into the data and
 * clears the pending offsets.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class TextMonitor : MonoBehaviour {
	public enum MonitorType {
		Coins,
		ParentPoints,
		HappinessPoints,
	}
	
	public MonitorType monitorType;
	public Color startColor, endColor;
	public float startSize, endSize;
	public EaserEase easerTypeForColors, easerTypeForSize;
	public float animationTime;
	public int extraPoints, shift;
	
	public bool alternativeMode;
	
	public string objectsDataString = "objects", babyStatusDataString = "babyStatus";
    /// <summary>
    /// {0} is the value and {1} the quad size; alternativeString adds {2}, which is
    /// alternativeTotal.
    /// </summary>
    public string baseString = "<quad material=1 size={1} x=0 y=0 width=1 height=1 />  {0}";
	public string alternativeString = "<quad material=1 size={1} x=0 y=0 width=1 height=1 />  {0} / {2}";
	public float sizeMultiplier = 0.01f, waitBetweenAnimations = 1f;
	public bool withNormalValues = true;
	public int alternativeTotal = 15;

	protected int oldValue;
	protected TextMesh text;
	protected TextMeshProUGUI textUI;
	protected ObjectsData objectsData;
	protected BabyStatusData babyStatusData;
	/// <summary>
	/// Example: font size 36 with the default multiplier 0.01 gives a quad size of 0.36.
	/// </summary>
	protected float size {
        get {
			if (textUI != null)
				return textUI.fontSize * sizeMultiplier;
			return text.fontSize * sizeMultiplier;
        }
	}
	protected bool inAnimation;
	protected ResizeTextPro resizer;

	
	#region MONO
	protected void Awake() {
        textUI = GetComponent<TextMeshProUGUI>();
        if (textUI == null) {
            text = GetComponent<TextMesh>();
        }

		resizer = GetComponent<ResizeTextPro>();

		Data data = SwapScene.GetScene (transform).data;
		objectsData = data[objectsDataString].data as ObjectsData;
		babyStatusData = data[babyStatusDataString].data as BabyStatusData;
	}
	
	protected void Start() {
		// Rescales the inspector sizes so that startSize matches the current font and endSize
		// keeps its ratio: font 40, startSize 20 and endSize 30 become 40 and 60.
		float scale = (textUI != null ? textUI.fontSize : text.fontSize) / startSize;
		startSize *= scale;
		endSize *= scale;
		update(true);
	}
	
	protected void Update() {
		update();
	}
	
	protected void update(bool firstTime = false) {
		// extraPoints + shift, plus the live data total for monitorType unless alternativeMode is
		// set or withNormalValues is cleared.
		int value = extraPoints + shift;
		if(withNormalValues && !alternativeMode) switch (monitorType) {
			case MonitorType.Coins :
			value += objectsData.unusedCoins;
			break;
			case MonitorType.ParentPoints :
			value += babyStatusData.parentPoints;
			break;
			case MonitorType.HappinessPoints :
			value += babyStatusData.happyPoints;
			break;
		}
		
        if (firstTime || value != oldValue) {
            // The first call only writes the text; later changes also start a pulse.
            if (!firstTime) {
                StartCoroutine(animate());
            }
			oldValue = value;
			
			float size = this.size;

			string s;
			if(!alternativeMode) s = string.Format (baseString, value, size);
			else s = string.Format (alternativeString, value, size, alternativeTotal);
            
			if(textUI != null) {
				textUI.text = s;
            }
			else {
				text.text = s;
				GetComponent<Renderer>().materials[1].SetFloat("_TextSize", size);
			}
        }
	}
	#endregion
	
	/// <summary>
	/// Rewrites the text at once from the current data, without the pulse a normal change starts.
	/// </summary>
	public void refreshFast() {
		update (true);
		StartCoroutine(animate (true));
    }
	
	protected IEnumerator animationPart(bool first) {
        float startTime = Time.time;
		
        while (true)
        {
            yield return null;
			
            float t = (Time.time - startTime) / animationTime;
			
            // The first pass eases rt up from 0 to 1 and the second eases it back down; the return
            // pass clamps rt to exactly 0 so the start look is restored.
            float rt = !first ? 1 - t : t;
            if(!first && t >= 1)
                rt = 0;
			
			if (textUI != null) {
                textUI.color = Easer.EaseColor(easerTypeForColors, startColor, endColor, rt);
				
                if(resizer)
					resizer.resize(rt);
                else
					textUI.fontSize = Easer.Ease(easerTypeForSize, Mathf.Round(startSize), Mathf.Round(endSize), rt);
			}
            else {
				text.color = Easer.EaseColor(easerTypeForColors, startColor, endColor, rt);
				
				text.fontSize = (int)Mathf.Round(Easer.Ease(easerTypeForSize, Mathf.Round(startSize), Mathf.Round(endSize), rt));
            }
			
            string s;
            // Rewritten every frame with the current size, so the quad follows the animated font
            // size.
            if(!alternativeMode) s = string.Format (baseString, oldValue, size);
            else s = string.Format (alternativeString, oldValue, size, alternativeTotal);
            
            if(textUI != null) {
				textUI.text = s;
            }
            else {
				text.text = s;
				GetComponent<Renderer>().materials[1].SetFloat("_TextSize", size);
			}

			if(t >= 1) break;
        }
	}
	
	protected IEnumerator animate(bool fast = false) {
		if(inAnimation)
			yield break;
		
		inAnimation = true;
			
		if(!fast) {
			yield return StartCoroutine(animationPart (true));
			yield return StartCoroutine(animationPart (false));
			
			yield return new WaitForSeconds(waitBetweenAnimations);
		}
		
		inAnimation = false;
	}
	
	/// <summary>
	/// Coins are added to winCoins, not unusedCoins, and change() is called on the data that was
	/// touched; zeroing shift and extraPoints then removes them from the shown value.
	/// </summary>
	public void finalize() {
		switch (monitorType) {
			case MonitorType.Coins :
			objectsData.winCoins += extraPoints;
			objectsData.change();
			break;
			case MonitorType.ParentPoints :
			babyStatusData.parentPoints += extraPoints;
			babyStatusData.change();
			break;
			case MonitorType.HappinessPoints :
			babyStatusData.happyPoints += extraPoints;
			babyStatusData.change();
			break;
		}
		
		shift = 0;
		extraPoints = 0;
	}
}
