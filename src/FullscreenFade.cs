using UnityEngine;

/// <summary>
/// A plane over the whole screen: factor 0 shows the scene, 1 covers it.
/// </summary>
public class FullscreenFade : MonoBehaviour
{
    public float factor;
}
