using UnityEngine;

/// <summary>
/// Holds a group of pop-up sprites that can be touched.
/// </summary>
public class TouchSpriteManager : MonoBehaviour
{
	/// <summary>
	/// Shows or hides every pop-up sprite of the group; a tap on one of them hides them all.
	/// </summary>
	public void setup(bool show)
	{
		foreach (var sprite in GetComponentsInChildren<ManageSpriteInScene> (true))
			sprite.enabled = show;
	}
}
