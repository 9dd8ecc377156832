/*
 * Integer arithmetic node that evaluates two child expressions against the same info and combines
 * them with the chosen operator.
 */
using UnityEngine;

public class InfoOperation : InfoValue {
	public enum Operation{
		Plus, Minus, Times, Divides, Modulus
	}
	public InfoValue value1;
	public Operation operation;
	public InfoValue value2;

	public override int computeValue (ObjectViewerInfo info)
	{
		var val1 = value1.computeValue (info);
		var val2 = value2.computeValue (info);
		switch (operation) {
		case Operation.Plus:
			return val1 + val2;
		case Operation.Minus:
			return val1 - val2;
		case Operation.Times:
			return val1 * val2;
		case Operation.Divides:
			// Integer division truncates toward zero: 7 / 2 gives 3 and -7 / 2 gives -3; a zero
			// val2 throws DivideByZeroException, and Modulus does too.
			return val1 / val2;
		case Operation.Modulus:
			return val1 % val2;
		}

		// Reached only for an Operation value outside the enum's members.
		return 0;
	}
}
