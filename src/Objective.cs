using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// One of the day's objectives, under the ObjectiveManager that keeps its state. It runs from
/// startingHour to endingHour of the day: before, it is not active yet; after, undone, it has
/// failed. A dynamic objective counts only on the days the manager picks it.
/// </summary>
public class Objective : MonoBehaviour {
	public string objectiveName;
	public bool dynamic;
	public float startingHour = 0;
	public float endingHour = 24;

	protected ObjectiveManager _manager;
	protected ObjectiveManager manager {
		get {
			if (this._manager == null)
				this._manager = this.GetComponentsInParent<ObjectiveManager>(true)[0];
			return this._manager;
		}
	}

	protected float hour {
		get { return (float)DateTime.Now.TimeOfDay.TotalHours; }
	}

	public bool done {
		get { return this.manager.getValue(this, "done") != 0; }
		set { this.manager.setValue(this, "done", value ? 1 : 0); }
	}

	/// <summary>
	/// A value of the day the game using the objective keeps in it.
	/// </summary>
	public int extraParam {
		get { return this.manager.getValue(this, "extraParam"); }
		set { this.manager.setValue(this, "extraParam", value); }
	}

	/// <summary>
	/// What it gives for being done has been given.
	/// </summary>
	public bool posted {
		get { return this.manager.getValue(this, "posted") != 0; }
		set { this.manager.setValue(this, "posted", value ? 1 : 0); }
	}

	public bool failed {
		get { return !this.done && !this.inactive() && this.hour >= this.endingHour; }
	}

	public bool current {
		get { return this.shouldBeCurrent() && !this.done; }
	}

	/// <summary>
	/// Whether it is one of today's objectives and in its hours, done or not.
	/// </summary>
	public virtual bool shouldBeCurrent() {
		float h = this.hour;
		return !this.inactive() && h >= this.startingHour && h < this.endingHour;
	}

	/// <summary>
	/// Not one of today's objectives.
	/// </summary>
	public virtual bool inactive() {
		return this.dynamic && !this.manager.dynamicObjectives.Contains(this);
	}

	/// <summary>
	/// Done only while it is current.
	/// </summary>
	public virtual void tryDone() {
		if (this.current)
			this.done = true;
	}

	/// <summary>
	/// The days until it is one of the day's objectives: 0 today, -1 when not known.
	/// </summary>
	public virtual int missingDays() {
		return this.inactive() ? -1 : 0;
	}

	/// <summary>
	/// Called by the manager when a new day begins, after the day's values are cleared.
	/// </summary>
	public virtual void newDay() {
	}
}
