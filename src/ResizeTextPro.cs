using UnityEngine;

/// <summary>
/// Grows a TextMeshPro text by scaling it, so an auto-sized text keeps its fit: resize(0) gives
/// its own size, resize(1) scale times it.
/// </summary>
public class ResizeTextPro : MonoBehaviour
{
    public float scale = 1.5f;

    protected Vector3 originalScale;

    protected void Awake()
    {
        originalScale = transform.localScale;
    }

    public void resize(float t)
    {
        transform.localScale = originalScale * Mathf.Lerp(1f, scale, t);
    }
}
