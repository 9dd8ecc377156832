using System;
using UnityEngine;

/// <summary>
/// Every few days the baby falls ill with one of the diseases; the objective of that day is to cure
/// it: a cure given for the right disease progresses over cureHours.
/// </summary>
public class IllnessObjective : Objective {
	public int minimumDaysToIllness = 3;
	public int maximumDaysToIllness = 7;
	public int numberOfDiseases = 3;
	public float cureHours = 1;

	/// <summary>
	/// Days until the illness; 0 on the day of the illness.
	/// </summary>
	public int daysToIllness {
		get { return (this.manager.data.illnessDay - DateTime.Today).Days; }
	}

	/// <summary>
	/// The disease the baby has.
	/// </summary>
	public int curingDisease {
		get { return this.manager.data.curingDisease; }
	}

	/// <summary>
	/// The disease the cure given treats; -1 while none is given. Giving one starts it now.
	/// </summary>
	public int currentDisease {
		get { return this.manager.data.currentDisease; }
		set {
			var data = this.manager.data;
			data.currentDisease = value;
			data.cureStart = DateTime.Now;
			data.change();
		}
	}

	/// <summary>
	/// From 0 to 1 over cureHours since the right cure was given; 0 without it.
	/// </summary>
	public float progression {
		get {
			if (this.currentDisease != this.curingDisease)
				return 0;
			double hours = (DateTime.Now - this.manager.data.cureStart).TotalHours;
			return Mathf.Clamp01((float)(hours / this.cureHours));
		}
	}

	public override int missingDays() {
		return this.daysToIllness;
	}

	public override bool inactive() {
		return base.inactive() || this.daysToIllness != 0;
	}

	/// <summary>
	/// Once the day of the illness is over, the next illness is set some days ahead, with its
	/// disease, and no cure given.
	/// </summary>
	public override void newDay() {
		var data = this.manager.data;
		if (data.illnessDay >= DateTime.Today)
			return;
		data.illnessDay = DateTime.Today.AddDays(UnityEngine.Random.Range(this.minimumDaysToIllness, this.maximumDaysToIllness + 1));
		data.curingDisease = UnityEngine.Random.Range(0, this.numberOfDiseases);
		data.currentDisease = -1;
	}
}
