using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the baby is doing (crying, sleeping, eating, being dressed, ...). Care actions read the
/// state, change their copy and set it back; the Animator under the character gets each flag as the
/// parameter of the same name.
/// </summary>
public class CharacterBase : MonoBehaviour
{
	[Serializable]
	public struct State
	{
		public bool crying;
		public bool sleeping;
		public bool pacifier;
		public bool feeding;
		public bool musicBox;
		public bool peluche;
		public bool rattling;
		public bool quiltUp;
		public bool illness;
		public bool talk;
		public bool talkRight;
		public bool dressing;
		public bool rocking;
		public int rocker;
		public bool crawling;
		public bool crawlingUp;
		public bool crawlingDown;
		public bool crawlingUpDown;
		public bool crawlingStop;
		public bool highChairFeedBall;
		public bool highChairFeedKeys;
		public bool highChairFeedRattle01;
		public bool highChairFeedRattle02;
		public bool highChairFeedCar;
	}

	/// <summary>
	/// Raised each time the state is set.
	/// </summary>
	public event Action stateChanged;

	/// <summary>
	/// While above zero the baby does not start crying, or falling asleep; each user adds one and
	/// takes it back.
	/// </summary>
	public int blockCry;
	public int blockSleep;

	/// <summary>
	/// A sleep brought on at once is under way; care actions leave the state alone meanwhile.
	/// </summary>
	public bool sleepNowActived;

	protected State currentState;
	protected bool cryStopped;
	protected Animator animator;

	public State state {
		get {
			return this.currentState;
		}
		set {
			// A cry or a sleep that is held off does not start; one under way goes on.
			if (value.crying && !this.currentState.crying && (this.cryStopped || this.blockCry > 0))
				value.crying = false;
			if (value.sleeping && !this.currentState.sleeping && this.blockSleep > 0)
				value.sleeping = false;
			this.currentState = value;
			this.setupAnimation();
			if (this.stateChanged != null)
				this.stateChanged();
		}
	}

	protected void setupAnimation() {
		if (this.animator == null)
			this.animator = this.GetComponentInChildren<Animator>();
		if (this.animator == null)
			return;
		foreach (FieldInfo f in typeof(State).GetFields()) {
			object value = f.GetValue(this.currentState);
			if (value is bool)
				this.animator.SetBool(f.Name, (bool)value);
			else
				this.animator.SetInteger(f.Name, (int)value);
		}
	}

	/// <summary>
	/// Shows the state's animation now: the parameters are set again and, without blend, the
	/// Animator takes them in this very frame instead of at its next update.
	/// </summary>
	public void setupAnimationNow(bool blend = true) {
		this.setupAnimation();
		if (!blend && this.animator != null)
			this.animator.Update(0);
	}

	/// <summary>
	/// Wakes the baby into the given state; it cries on waking only with cry.
	/// </summary>
	public void goAwake(bool cry, State state) {
		this.sleepNowActived = false;
		state.sleeping = false;
		state.crying = cry;
		this.state = state;
	}

	/// <summary>
	/// Stops the crying; the baby does not cry again until canStartCry.
	/// </summary>
	public void stopCry() {
		this.cryStopped = true;
		if (this.currentState.crying) {
			State s = this.currentState;
			s.crying = false;
			this.state = s;
		}
	}

	public void canStartCry() {
		this.cryStopped = false;
	}

	/// <summary>
	/// The disease being cured, or -1 for none: the illness flag and the Animator's "disease".
	/// </summary>
	public void setupIllness(int disease) {
		if (this.animator == null)
			this.animator = this.GetComponentInChildren<Animator>();
		if (this.animator != null)
			this.animator.SetInteger("disease", disease);
		if (this.currentState.illness != disease >= 0) {
			State s = this.currentState;
			s.illness = disease >= 0;
			this.state = s;
		}
	}
}
