/*
 * Combines two boolean expression components with And or Or, evaluating both operands against the
 * same object info before combining them.
 */
using UnityEngine;

public class InfoBoolOperation : InfoBoolValue {
	public enum Operation{
		And, Or
	}
	public InfoBoolValue value1;
	public Operation operation;
	public InfoBoolValue value2;

	public override bool computeValue (ObjectViewerInfo info)
	{
		// Both operands are evaluated before the switch, so neither side is skipped by
		// short-circuiting.
		var val1 = value1.computeValue (info);
		var val2 = value2.computeValue (info);
		switch (operation) {
		case Operation.And:
			return val1 && val2;
		case Operation.Or:
			return val1 || val2;
		}

		// Reached only for an Operation value outside the enum's members.
		return false;
	}
}
