using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A CharacterBase that also plays clips of its legacy Animation one after another, and can be
/// paused as a whole. Clips are appended even while it is disabled, so another behaviour can
/// drive it meanwhile.
/// </summary>
public class Character : CharacterBase
{
	protected struct Clip
	{
		public string name;
		public float length;
		public float startTime;
		public bool loop;
	}

	protected List<Clip> queue = new List<Clip>();
	protected Animation clips;
	protected AnimationState playing;
	protected float playingEnd;
	protected bool paused;

	protected Animation getClips() {
		if (this.clips == null)
			this.clips = this.GetComponentInChildren<Animation>();
		return this.clips;
	}

	public float animationLength(string name) {
		return this.getClips()[name].length;
	}

	/// <summary>
	/// Drops the clips waiting their turn; with stop the one playing stops too.
	/// </summary>
	public void resetAnimations(bool stop) {
		this.queue.Clear();
		if (stop && this.playing != null) {
			this.getClips().Stop(this.playing.name);
			this.playing = null;
		}
	}

	/// <summary>
	/// Plays the clip after those appended before: from startTime, for length seconds (to its end
	/// when negative), looping if loop.
	/// </summary>
	public void appendAnimation(string name, float length, float startTime, bool loop) {
		this.queue.Add(new Clip { name = name, length = length, startTime = startTime, loop = loop });
		if (!this.busy)
			this.playNext();
	}

	protected bool busy {
		get {
			return this.playing != null && this.playing.enabled && Time.time < this.playingEnd;
		}
	}

	protected void playNext() {
		if (this.playing != null)
			this.getClips().Stop(this.playing.name);
		this.playing = null;
		if (this.queue.Count == 0)
			return;
		Clip clip = this.queue[0];
		this.queue.RemoveAt(0);
		Animation a = this.getClips();
		this.playing = a[clip.name];
		this.playing.wrapMode = clip.loop ? WrapMode.Loop : WrapMode.Once;
		this.playing.time = clip.startTime;
		this.playing.speed = this.paused ? 0 : 1;
		a.Play(clip.name);
		this.playingEnd = clip.length < 0 ? (clip.loop ? float.PositiveInfinity : Time.time + this.playing.length - clip.startTime) :
			Time.time + clip.length;
	}

	protected void Update() {
		if (this.paused)
			this.playingEnd += Time.deltaTime;
		else if (!this.busy && this.queue.Count > 0)
			this.playNext();
	}

	/// <summary>
	/// Freezes the clip playing and the Animator where they are.
	/// </summary>
	public bool pause {
		get {
			return this.paused;
		}
		set {
			this.paused = value;
			if (this.playing != null)
				this.playing.speed = value ? 0 : 1;
			if (this.animator == null)
				this.animator = this.GetComponentInChildren<Animator>();
			if (this.animator != null)
				this.animator.speed = value ? 0 : 1;
		}
	}
}
