/*
 * Negates the result of one child boolean expression, evaluated against the given object info.
 */
using UnityEngine;

public class InfoBoolUnaryOperation :InfoBoolValue
{
	public enum Operation{
		Not
	}
	public Operation operation;
	public InfoBoolValue value;
	
	public override bool computeValue (ObjectViewerInfo info)
	{
		var val = value.computeValue (info);
		switch (operation) {
		case Operation.Not:
			return !val;
		}
		
		// Reached only for an Operation value other than Not.
		return false;
	}
}
