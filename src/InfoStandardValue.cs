/*
 * Integer leaf that maps a chosen enum entry to a count or hunger figure from the object info, or
 * to a parsed objective parameter.
 */
using UnityEngine;

public class InfoStandardValue : InfoValue
{
	public enum Value{
		Total, Max, Selected, Owned, Buyed, HungryGiven, HungryHalfSize, HungryMin, HungryMax, BuyQuantity, ObjectiveParameter
	}
	public Value valueType;
	/// <summary>
	/// Used only by ObjectiveParameter, when the parameter text is not an integer.
	/// </summary>
	public int defaultValue = -1;
	
	public override int computeValue(ObjectViewerInfo info)
	{
		switch (valueType) {
		case Value.Total:
			return info.totalObjects;
		case Value.Max:
			return info.maximumObjects;
		case Value.Owned:
			return info.ownedObjects;
		case Value.Selected:
			return info.selectedObjects;
		case Value.Buyed:
			return info.buyedObjects;
		case Value.HungryGiven:
			// The float-to-int casts truncate toward zero, so 5.9 gives 5.
			return (int)info.feedCenter;
		case Value.HungryHalfSize:
			return (int)info.feedHalfSize;
		case Value.HungryMin:
			// Computed in float before the cast: center 5.5 and half size 2 give 3 here (3.5
			// truncated) and 7 for HungryMax.
			return (int)(info.feedCenter - info.feedHalfSize);
		case Value.HungryMax:
			return (int)(info.feedCenter + info.feedHalfSize);
		case Value.BuyQuantity:
			return info.buyQuantity;
		case Value.ObjectiveParameter:
			int ret;
			// The parameter name comes from the info itself, unlike InfoNamedParameterValue, which
			// holds a fixed name.
			return int.TryParse(InternationalizationNamedParameter.getValue(info.connectedObjectiveParameter), out ret)?ret:defaultValue;
		default:
			return 0;
		}
	}
}
