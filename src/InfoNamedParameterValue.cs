/*
 * Reads a named internationalization parameter and returns it as an integer, or a default when it
 * does not parse.
 */
using UnityEngine;

public class InfoNamedParameterValue : InfoValue
{
	public string parameterName;
	public int defaultValue = -1;

	public override int computeValue(ObjectViewerInfo info)
	{
		int ret;
		// A value such as "12" gives 12; anything that is not an integer gives defaultValue, which
		// is -1 unless changed.
		if (int.TryParse(InternationalizationNamedParameter.getValue(parameterName), out ret))
			return ret;

		return defaultValue;
	}
}
