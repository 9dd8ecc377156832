/*
 * Compares two integer info values, both computed from the same ObjectViewerInfo, with the chosen
 * operator; for example GreaterThan with 3 and 2 gives true.
 */
using UnityEngine;

public class InfoBoolIntOperation : InfoBoolValue {
	public InfoValue value1;
	public enum Operation { EqualTo, DifferentTo, GreaterThan, GreaterOrEqualThan, LesserThan, LesserOrEqualThan };
	public Operation operation;
	public InfoValue value2;

	public override bool computeValue(ObjectViewerInfo info) {
		int value1 = this.value1.computeValue(info);
		int value2 = this.value2.computeValue(info);
		switch(this.operation) {
			case Operation.EqualTo: {
				return value1 == value2;
			}
			case Operation.DifferentTo: {
				return value1 != value2;
			}
			case Operation.GreaterThan: {
				return value1 > value2;
			}
			case Operation.GreaterOrEqualThan: {
				return value1 >= value2;
			}
			case Operation.LesserThan: {
				return value1 < value2;
			}
			case Operation.LesserOrEqualThan: {
				return value1 <= value2;
			}
		}
		// Reached only for an operation value outside the six enum members.
		return false;
	}
}
