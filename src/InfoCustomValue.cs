/*
 * Integer expression leaf that returns its configured constant, whatever the info.
 */
using UnityEngine;

public class InfoCustomValue : InfoValue
{
	public int value;

	public override int computeValue(ObjectViewerInfo info)
	{
		return value;
	}
}
