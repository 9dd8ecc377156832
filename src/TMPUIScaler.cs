/*
 * Sets a TextMeshPro auto-size range from a reference value, in edit mode too. It reruns at start,
 * on canvas group changes and on rect size changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
[ExecuteInEditMode]
public class TMPUIScaler : MonoBehaviour
{
    public float size = 10;

    public RectTransform reference;
    [Range(0,1)]public float referenceWidhtOrHeight;
    public bool resizeable;

    TextMeshProUGUI textMeshPro;
    Canvas canvas;

    void Setup()
	{
		if (!textMeshPro)
		{
            textMeshPro = GetComponent<TextMeshProUGUI>();
            canvas = GetComponentInParent<Canvas>();
		}

        // Without a reference rect the value is the canvas scale factor. Otherwise it is a blend
        // of the rect's pixel width and height. For example, 800x400 with a blend of 0.5 gives
        // 600; with size 10 and 100 pixels per unit, the maximum becomes 60.
        float referenceValue;
		if (reference == null)
		{
            referenceValue = canvas.scaleFactor;
        }
		else
		{
            var referenceSize = RectTransformUtility.PixelAdjustRect(reference, canvas);
            referenceValue = Mathf.Lerp(referenceSize.width, referenceSize.height, referenceWidhtOrHeight);
		}

        textMeshPro.enableAutoSizing = true;
        textMeshPro.fontSizeMax = size * referenceValue / canvas.referencePixelsPerUnit;
        // When resizeable is false, the minimum equals the maximum, which fixes the font size.
        textMeshPro.fontSizeMin = resizeable ? 0 : textMeshPro.fontSizeMax;
    }

    void Start()
    {
        Setup();
    }

    void OnCanvasGroupChanged()
    {
        Setup();
    }

	void OnRectTransformDimensionsChange()
	{
        Setup();
    }
}
