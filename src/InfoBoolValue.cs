/*
 * Base component for boolean expression nodes, each evaluated against one object's info.
 */
using UnityEngine;


public abstract class InfoBoolValue : MonoBehaviour
{
	public abstract bool computeValue(ObjectViewerInfo info);
}
