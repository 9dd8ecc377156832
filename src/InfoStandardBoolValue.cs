/*
 * Boolean leaf that reads a flag straight from the object info; Consumable is its only option.
 */
using UnityEngine;

public class InfoStandardBoolValue : InfoBoolValue
{
	public enum Value
	{
		Consumable
	}

	public Value valueType;
	
	public override bool computeValue(ObjectViewerInfo info)
	{
		switch (valueType)
		{
			case Value.Consumable:
				return info.consumable;
		}
		
		// Reached only for a valueType outside the enum.
		return false;
	}
}
