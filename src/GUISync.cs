using UnityEngine;

/// <summary>
/// Tells whether its object is in step with what the game shows; an object that doesn't match is
/// not acted on.
/// </summary>
public class GUISync : MonoBehaviour
{
	public bool match;
}
