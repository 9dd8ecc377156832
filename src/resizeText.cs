using UnityEngine;

/// <summary>
/// Fits its text to its place; the viewer turns it off while its texts fade.
/// </summary>
public class resizeText : MonoBehaviour {
}
