/*
 * Places this object at the mirror image of targetReference across the plane through
 * pointForMirroring, flipping only z. With target z 3 and point z 1, the offset becomes -2 and the
 * result sits at z -1.
 */
using UnityEngine;
using System.Collections;

public class MirrorHugRef : MonoBehaviour
{
	public Transform targetReference;
	public Transform pointForMirroring;

	protected void update ()
	{
		Vector3 relativePos = targetReference.position - pointForMirroring.position;
		relativePos.z = -relativePos.z;
		transform.position = relativePos + pointForMirroring.position;
	}

	protected IEnumerator Start ()
	{
		// The position is applied once, one frame after Start.
		yield return null;
		update ();
	}
}
