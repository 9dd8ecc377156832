/// <summary>
/// A game played several times in the day: each run that counts is added to timesInTheDay, and the
/// objective is done at numberOfRunsToCompleteObjective.
/// </summary>
public class ObjectiveCrawling : Objective {
	public int numberOfRunsToCompleteObjective = 1;

	public int timesInTheDay {
		get { return this.manager.getValue(this, "times"); }
		set { this.manager.setValue(this, "times", value); }
	}

	public bool IsNotCompleted() {
		return this.timesInTheDay < this.numberOfRunsToCompleteObjective;
	}

	/// <summary>
	/// Counts a run on a day the objective is active and not done yet.
	/// </summary>
	public override void tryDone() {
		if (this.inactive() || this.done)
			return;
		this.timesInTheDay++;
		if (!this.IsNotCompleted())
			this.done = true;
	}
}
