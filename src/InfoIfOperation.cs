/*
 * Chooses between two integer expressions by a boolean condition, both evaluated against the same
 * info.
 */
using UnityEngine;

public class InfoIfOperation : InfoValue {
	public InfoBoolValue condition;
	public InfoValue trueCase;
	public InfoValue falseCase;

	public override int computeValue (ObjectViewerInfo info)
	{
		// The conditional operator evaluates only the chosen branch; the other child is never
		// computed.
		return condition.computeValue (info)? trueCase.computeValue (info):falseCase.computeValue (info);
	}

}
