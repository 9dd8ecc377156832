using UnityEngine;

/// <summary>
/// The pacifier in the baby's mouth.
/// </summary>
public class Ciuccio : MonoBehaviour
{
	/// <summary>
	/// Takes the pacifier away: its object hears "deleted" and is hidden.
	/// </summary>
	public void delete ()
	{
		if (!gameObject.activeSelf)
			return;
		SendMessage ("deleted", SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive (false);
	}
}
