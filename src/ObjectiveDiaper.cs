/// <summary>
/// A diaper change, due in the objective's hours.
/// </summary>
public class ObjectiveDiaper : Objective {
	/// <summary>
	/// The diaper is to be changed now: the objective is current.
	/// </summary>
	public bool inTime {
		get { return this.current; }
	}
}
