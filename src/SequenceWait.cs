using UnityEngine;

/// <summary>
/// The step of a help sequence that waits until terminated is set, as the viewer does when it
/// opens. Written here while SequenceAction.cs, which holds it, is out of the build.
/// </summary>
public class SequenceWait : MonoBehaviour {
	[HideInInspector]
	public bool terminated;
}
