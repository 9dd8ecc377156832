using UnityEngine;

/// <summary>
/// A help the help button can pick: its steps are the SequenceActions on its object. It can be
/// picked while its objective is current, or always when it has none.
/// </summary>
public class ObjectiveHelp : HelpElement {
	public Objective objective;

	public override bool actived {
		get { return this.objective == null || this.objective.current; }
	}
}
