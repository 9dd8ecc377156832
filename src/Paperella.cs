/*
 * A touchable duck that plays one of its sounds at random when touched. A touch can also complete
 * the objective held by its Paperelle. Its InputObject is enabled on instantiation and disabled on
 * deletion.
 */
using UnityEngine;
using TouchGesture;

public class Paperella : MonoBehaviour, TouchGesture.ITouchGesture
{
	[HideInInspector]
	public Paperelle paperelle;
	protected AudioSource[] audioSources;
	public bool withObjective = true;
	protected System.Random random = new System.Random ();

	protected void instantiated ()
	{
		InputObject inputObject = GetComponent<InputObject> ();
		if (inputObject) {
			inputObject.enabled = true;
		}
		audioSources = GetComponents<AudioSource> ();
	}

	public void deleted ()
	{
		InputObject inputObject = GetComponent<InputObject> ();
		if (inputObject) {
			inputObject.enabled = false;
		}
		// Asks parents to rescan inputs so that the disabled object stops receiving touches.
		SendMessageUpwards ("rescanInputStackFast", SendMessageOptions.DontRequireReceiver);
	}

	#region ITouchGesture implementation

	void ITouchGesture.act ()
	{
		// Only the first AudioSource is checked, so a touch is ignored while that one is playing.
		if (GetComponent<AudioSource> () != null && GetComponent<AudioSource> ().isPlaying) {
			return;
		}
		if (withObjective) {
			paperelle.objectiveSetup ();
		}
		// All sources are stopped before one is picked, so no two sounds overlap. random.Next(n)
		// returns 0 to n-1.
		foreach (AudioSource a in audioSources) {
			a.Stop ();
		}
		if (GetComponent<AudioSource> () != null) {
			audioSources [random.Next (audioSources.Length)].Play ();
		}
	}

	#endregion
}
