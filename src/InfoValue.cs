/*
 * Base component for integer expression nodes, each evaluated against one object's info.
 */
using UnityEngine;

public abstract class InfoValue : MonoBehaviour
{
	public abstract int computeValue(ObjectViewerInfo info);
}
