using System.Collections;
using UnityEngine;

/// <summary>
/// An animation the player opens and closes by dragging: the clip's start is retracted, its end
/// expanded. A drag of dragLength pixels along direction runs the whole clip; on release it goes on
/// to the nearer end. expand and expandFast take time and fastTime to get there, or none when not
/// animated.
/// </summary>
public class DragAnimation : MonoBehaviour, DragGesture.IDragGesture {
	public Animation target;
	public AnimationClip clip;
	public Vector2 direction = Vector2.up;
	public float dragLength = 200;
	public float time = 0.5f;
	public float fastTime = 0.1f;
	[HideInInspector] public float expansion;

	protected float startExpansion;

	public void expand(bool expand, bool animate) {
		this.move(expand ? 1 : 0, animate ? this.time : 0);
	}

	public void expandFast(bool expand, bool animate) {
		this.move(expand ? 1 : 0, animate ? this.fastTime : 0);
	}

	public void retract() {
		this.expand(false, true);
	}

	public void drag(DragGesture.DragInfo info) {
		if (info.start) {
			this.StopAllCoroutines();
			this.startExpansion = this.expansion;
		}
		this.pose(Mathf.Clamp01(this.startExpansion + Vector2.Dot(info.endPos - info.startPos, this.direction) / this.dragLength));
		if (info.stop)
			this.expand(this.expansion >= 0.5f, true);
	}

	protected void move(float goal, float time) {
		this.StopAllCoroutines();
		if (time <= 0)
			this.pose(goal);
		else
			this.StartCoroutine(this.animate(goal, time));
	}

	protected IEnumerator animate(float goal, float time) {
		while (this.expansion != goal) {
			this.pose(Mathf.MoveTowards(this.expansion, goal, Time.deltaTime / time));
			yield return null;
		}
	}

	/// <summary>
	/// Holds the clip at the expansion's point of it.
	/// </summary>
	protected void pose(float expansion) {
		this.expansion = expansion;
		this.target.Play(this.clip.name);
		AnimationState state = this.target[this.clip.name];
		state.speed = 0;
		state.normalizedTime = expansion;
		this.target.Sample();
	}
}
