/*
 * Relays touch gestures, animation events and an animatable position value to the ObjectiveShower
 * it is assigned to.
 */
using UnityEngine;
using TouchGesture;

public class ObjectiveShowerProxy : MonoBehaviour, TouchGesture.ITouchGesture {
	[HideInInspector]
	public ObjectiveShower shower;
	public Transform coinsPos;
	public Transform pointsPos;
	public Renderer icon;
	public Renderer coins;
	public Renderer points;
	public GameObject coinsElement;
	public float position;
	public GameObject[] objects;

	/// <summary>
	/// Lets Update detect changes to position, which may be driven by animation, and push only real
	/// changes.
	/// </summary>
	protected float oldPosition;

	protected void Awake(){
		oldPosition = position;
		// Pushes the starting value once, since Update sends only later changes.
		setupPosition (position);
	}

	protected void Update(){
		if (oldPosition != position) {
			oldPosition = position;
			setupPosition(position);
		}
	}

	public void setupPosition(float t){
		// Only this call checks for a missing shower; the other relays need one assigned.
		if (shower) {
			shower.setupPosition(t);
		}
	}

	public void animationEnded(){
		shower.animationEnded ();
	}

	public void endAnimationEnded(){
		shower.endAnimationEnded ();
	}

	void ITouchGesture.act ()
	{
		shower.act ();
	}

	public void posted ()
	{
		shower.posted ();
	}

	public void ActionSelected(){
		shower.act ();
	}
}
