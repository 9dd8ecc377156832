using UnityEngine;

/// <summary>
/// A screen rect, in pixels, where the object takes touches.
/// </summary>
public class DropAreaRect : MonoBehaviour
{
    public Rect rect;
}
