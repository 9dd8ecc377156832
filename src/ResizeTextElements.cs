/*
 * In Awake, scales the font size of a TextMesh by the screen aspect ratio divided by
 * resizeWithRatio, clamped between the minimum and maximum ratios. When there is no TextMesh, it
 * scales a TMP_Text the same way. An optional child transform is scaled by the same factor.
 * Example with the defaults: 1920x1080 gives 1.778 / 1.7 ≈ 1.046, clamped to 1, so nothing
 * changes; 1280x1024 gives 1.25 / 1.7 ≈ 0.735, so a font size of 40 becomes 29.
 */
using UnityEngine;
using TMPro;

public class ResizeTextElements : MonoBehaviour
{
    public Transform child;
    public float resizeWithRatio = 1.7f;
    public float minimumResizeWithRatio = 0.5f;
    public float maximumResizeWithRatio = 1f;
    protected void Awake()
    {
        TextMesh text = GetComponent<TextMesh>();
        if (text == null)
        {
            alternativeAwake();
            return;
        }
        float value = Mathf.Clamp((float)Screen.width / Screen.height / this.resizeWithRatio, this.minimumResizeWithRatio, this.maximumResizeWithRatio);
        // The cast to int truncates the result, so any fractional part of the scaled size is
        // dropped.
        text.fontSize = (int)(text.fontSize * Mathf.Clamp((float)Screen.width / Screen.height / this.resizeWithRatio, this.minimumResizeWithRatio, this.maximumResizeWithRatio));
        if (child != null)
            child.localScale *= value;
    }
    protected void Start()
    {
    }

    /// <summary>
    /// Used when the object has no TextMesh; it applies the same clamped factor to the TMP_Text
    /// font size, which is also truncated to an integer.
    /// </summary>
    protected void alternativeAwake()
    {
        TMP_Text text = GetComponent<TMP_Text>();
        float value = Mathf.Clamp((float)Screen.width / Screen.height / this.resizeWithRatio, this.minimumResizeWithRatio, this.maximumResizeWithRatio);
        text.fontSize = (int)(text.fontSize * Mathf.Clamp((float)Screen.width / Screen.height / this.resizeWithRatio, this.minimumResizeWithRatio, this.maximumResizeWithRatio));
        if (child != null)
            child.localScale *= value;
    } 
}
