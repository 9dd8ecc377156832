/*
 * Base component for expression nodes that produce a string from an object's info.
 */
using UnityEngine;

public abstract class InfoStringValue : MonoBehaviour {
	public abstract string computeValue(ObjectViewerInfo info);
}
