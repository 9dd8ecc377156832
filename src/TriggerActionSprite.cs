/*
 * Passes a touch on to the Act component on obj, but only while this sprite's ManageSpriteInScene
 * reports it active. If there is a parent TouchSpriteManager, setup(false) is called on it first.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

[RequireComponent(typeof(ManageSpriteInScene))]
public class TriggerActionSprite : MonoBehaviour, TouchGesture.ITouchGesture {
    public interface Act {
		void act();
	}

	public GameObject obj;
	protected Act act;
	protected ManageSpriteInScene sprite;
	protected TouchSpriteManager manager;
	
	protected void Start() {
		act = obj.GetComponent<Act> ();
		sprite = GetComponent<ManageSpriteInScene> ();
		manager = GetComponentInParent<TouchSpriteManager> ();
	}
	
	void TouchGesture.ITouchGesture.act() {
		if(manager != null)
			manager.setup(false);

		if(sprite.actived ())
			act.act();
	}
}
