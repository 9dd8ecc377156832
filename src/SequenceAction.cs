/*
 * Defines the steps a sequence runs and a few small scene helpers. Each step subclasses
 * SequenceAction and does its work in act, a coroutine that receives the SwapScene. Most steps
 * change one referenced component and end on their first run. The waiting steps yield frame by
 * frame until a flag, a set of object states or a camera pose lets them finish. Steps that depend
 * on tutorial or account settings look up GameData and RoomData in scene.data by their key
 * strings. SequenceWait also overrides stop to switch off the behaviours it enabled.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A step of a sequence: act runs it over frames. Steps on one object run by order, lowest first.
/// </summary>
public abstract class SequenceAction : MonoBehaviour {

	public int order;

	/// <summary>
	/// The returned enumerator yields null to wait one frame. A step with nothing to wait for still
	/// contains yield break, so that the method compiles as an iterator.
	/// </summary>
	public abstract IEnumerator act(SwapScene scene);

	/// <summary>
	/// Called when the sequence ends before this step does: undoes what act leaves running.
	/// </summary>
	public virtual void stop() {}

}

[RequireComponent (typeof (GUITexture))]
public class SequenceNewHand : SequenceAction {
    
    public HandBase hand;
    
	/// <summary>
	/// Drives hand.position linearly by elapsed Time.time, one sample per frame, then snaps to
	/// position2 because the last sample usually falls short. Example: time 2 with 0.5 s elapsed
	/// gives a factor of 0.25. If time is 0 the loop is skipped and the hand jumps straight to
	/// position2.
	/// </summary>
	public IEnumerator LerpPositions (Vector2 position1, Vector2 position2, float time) {
		float startTime = Time.time;
		while (Time.time-startTime < time) {
			hand.position = Vector2.Lerp (position1, position2, (Time.time-startTime)/time);
			yield return null;
		}
		hand.position = position2;
	}

	/// <summary>
	/// Ping-pongs between the two points by waiting on one nested leg after another. It never ends
	/// by itself and runs until its coroutine is stopped or this object is deactivated or
	/// destroyed.
	/// </summary>
	public IEnumerator ContinuousLerp (Vector2 position1, Vector2 position2, float time) {
		while (true) {
			yield return StartCoroutine(LerpPositions (position1, position2, time));
			yield return StartCoroutine(LerpPositions (position2, position1, time));
		}
	}
	
	/// <summary>
	/// Ends on its first step without moving the hand; the hand only moves where LerpPositions or
	/// ContinuousLerp are started.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {
		yield break;
	}

}

public class SequencePermitBackButton : SequenceAction {

	public BackButton button;

	public override IEnumerator act(SwapScene scene) {
		button.GetComponent<InputObject>().enabled = true;
		button.permitInTutorial = true;
		yield break;
	}
	
}

public class SequencePlayAnimation : SequenceAction {
	
	public Animation target;
	public AnimationClip clip;
	public bool wait;
	public float speed = 1;
	
	/// <summary>
	/// Without a clip the default animation plays, and speed and wait are ignored. With a clip,
	/// speed is set after Play on that clip's state.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {
		
		if (clip == null) {
			target.Play();
		}
		else {
			target.Play(clip.name);
		}
		
		if (clip!=null) {
			target[clip.name].speed = speed;
			// A reversed clip is moved to its end first; otherwise it would start at its first
			// frame and have nothing left to play.
			if (speed<0) {
				target[clip.name].normalizedTime = 1;
			}
		}
		
		// The wait is clip.length seconds whatever the speed, so a 1-second clip at speed 2 still
		// holds the step for 1 second.
		if (clip!=null && wait) {
			yield return new WaitForSeconds (clip.length);
		}
		
		yield break;
		
	}	
	
}

public class SequenceRescanInput : SequenceAction {
	
	public GUIInfo guiInfo;
	
	public override IEnumerator act(SwapScene scene) {
		
		guiInfo.change();
		
		yield break;
		
	}
	
}

public class SequenceResetTrasformations : SequenceAction {
	
	public Transform resetted;
	public bool resetPosition;
	public bool resetScale;
	public bool resetRotation = true;
	public Camera resetCamera;
	public float targetFov = 60;
	public MonoBehaviour [] disableBehaviours;
	public float duration = 0.2f;
	
	/// <summary>
	/// Listed behaviours are disabled before the blend and are not re-enabled here. Start values
	/// are captured once and blended toward zero, one, identity and targetFov. t is not clamped,
	/// but Lerp and Slerp clamp it, so a late frame lands exactly on the targets.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {
		
		foreach (MonoBehaviour behaviour in disableBehaviours) behaviour.enabled = false;
		
		Vector3 startingPosition = resetted.localPosition;
		Vector3 startingScale = resetted.localScale;
		Quaternion startingRotation = resetted.localRotation;
		
		float startingFov = targetFov;
		if (resetCamera!=null) startingFov = resetCamera.fieldOfView;
		
		float startingTime = Time.time;
		while (true) {
			float t = (Time.time-startingTime)/duration;
			if (resetPosition) resetted.localPosition = Vector3.Lerp (startingPosition, Vector3.zero, t);
			if (resetScale) resetted.localScale = Vector3.Lerp (startingScale, Vector3.one, t);
			if (resetRotation) resetted.localRotation = Quaternion.Slerp (startingRotation, Quaternion.identity, t);
			if (resetCamera!=null) resetCamera.fieldOfView = Mathf.Lerp (startingFov, targetFov, t);
			
			yield return null;
			// The test comes after the yield so the frame with t at or above 1 is written first.
			// Example: duration 0.2 and a frame at 0.25 s gives t 1.25, which is written as the
			// target, and the step ends on the next frame.
			if (t>=1) break;
		}
		
	}
	
}

public class SequenceRetractDragAnimation : SequenceAction {
	
	public DragAnimation dragAnimation;
	
	public override IEnumerator act(SwapScene scene) {
		
		dragAnimation.retract();

		yield break;
		
	}
	
}

public class SequenceRetractObjectViewer : SequenceAction {
	
	public ObjectViewer objectViewer;
	
	public override IEnumerator act(SwapScene scene) {
		
		objectViewer.retract();

		yield break;
		
	}
	
}


public class SequenceSetupHug : SequenceAction {
	
	public HugBaby hugBaby;
	public float minimumStopCrying = 3;
	public float maximumStopCrying = 30;
	
	public override IEnumerator act(SwapScene scene) {
		
		hugBaby.sleep = true;
		hugBaby.minimumStopCrying = minimumStopCrying;
		hugBaby.maximumStopCrying = maximumStopCrying;

		yield break;
		
	}
	
}

public class SequenceSetupQuilt : SequenceAction {

	public string gameDataString = "game";
	public string roomDataString = "room";
	public DragAnimation quilt;
	public Transform baby;
	public bool endTutorial = false;
	
	/// <summary>
	/// Does nothing unless endTutorial is set. With the tutorial on, the quilt always expands;
	/// otherwise it follows roomData.quiltExpanded.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {
		if (endTutorial) {
			GameData gameData = scene.data[gameDataString].data as GameData;
			RoomData roomData = scene.data[roomDataString].data as RoomData;
			if (gameData.withTutorial) quilt.expand(true, false);
			else
			quilt.expand(roomData.quiltExpanded, false);
		}
		
		yield break;
		
	}
	
}

public class SequenceShowHideDrLive : SequenceAction {
	
	public HideDrLive drLive;
	public bool activate;
	
	public override IEnumerator act(SwapScene scene) {

		if (activate) drLive.enable();
		else drLive.disable();

		yield break;
		
	}
	
}

public class SequenceStartAutoRetractBars : SequenceAction {
	
	public BarDragInfo [] bars;
	public bool alwaysStartExpanded = true;
    public string gameDataString = "game";

	public override IEnumerator act(SwapScene scene) {

        // Because || short-circuits, gameData is only read when alwaysStartExpanded is false.
        // Every bar starts auto-retracting either way. With alwaysStartExpanded false and
        // withTutorial true, bars are not instantly expanded.
        GameData gameData = scene.data [gameDataString].data as GameData;
		foreach (BarDragInfo bar in bars) {
            if (alwaysStartExpanded || (!gameData.withAccount && !gameData.withTutorial)) bar.instantExpansion(true);
			bar.startAutoRetract();
		}

		yield break;
		
	}
	
}

public class SequenceStartChildBase : SequenceAction {
	
	public Transform child;
	
	public override IEnumerator act(SwapScene scene) {

		// Enables the first CharacterBase found on child itself or below it.
		child.GetComponentInChildren<CharacterBase>().enabled = true;
		
		yield break;
		
	}
	
}

public class SequenceStartingClose : SequenceAction {
	
	public LavatoioAnimation lavatoio;
	public float closeTime = 5;
	
	public override IEnumerator act(SwapScene scene) {
		
		// The call is not awaited, so the step ends at once while the close runs.
		lavatoio.StartingClose (closeTime);

		yield break;
		
	}
	
}

public class SequenceUpdateGUI : SequenceAction {
	
	public SetupGUI gui;
	
	public override IEnumerator act(SwapScene scene) {
		
		gui.update();

		yield break;
		
	}
	
}

public class SequenceWait : SequenceAction {
	
	/// <summary>
	/// act only ends once terminated is set true from outside this class. It is never reset here,
	/// so a later run passes straight through and enables and disables the behaviours in the same
	/// frame.
	/// </summary>
	[HideInInspector] public bool terminated;
	public MonoBehaviour [] enableWhileWait;

	public override IEnumerator act(SwapScene scene) {

		foreach (MonoBehaviour behaviour in enableWhileWait) {
			behaviour.enabled = true;
		}
		
		while (!terminated) {
			yield return null;
		}
		
		foreach (MonoBehaviour behaviour in enableWhileWait) {
			behaviour.enabled = false;
		}

		yield break;
		
	}

	public override void stop() {
		foreach (MonoBehaviour behaviour in enableWhileWait) behaviour.enabled = false;
	}
	
}

public class SequenceWaitActiveUnactive : SequenceAction {
	
	public GameObject [] actived;
	public GameObject [] notActived;
	protected bool terminated;
	public bool waitFirstActivation = true;
	
	public void objectRectractShow (ObjectViewer viewer) {
		
		terminated = true;
		
	}

	/// <summary>
	/// condition is true while the wanted state is not reached: some actived object is inactive, or
	/// some notActived object is active (activeSelf, ignoring parents). With waitFirstActivation,
	/// the step first waits for that state to break and then for it to hold again. With both arrays
	/// empty the condition is always false, so the first loop never ends.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {

		System.Func <bool> condition = delegate() {
			if (System.Linq.Enumerable.Any (actived, x => !x.activeSelf)) return true;
			if (System.Linq.Enumerable.Any (notActived, x => x.activeSelf)) return true;
			return false;
		};
		
		while (waitFirstActivation && !condition()) yield return null;

		while (condition()) yield return null;
				
		yield break;
		
	}
	
}

public class SequenceWaitCameraMovements : SequenceAction {

	public CameraRotation movements;
	public enum Direction {Up, Down, Left, Right, ZoomIn, All};
	public Direction direction;
	public float min = 0.6f;
	public float max = 0.8f;
	public float fovIn = 42;
	public float minMovements = 180;
	public float zoomWeight = 1;

	/// <summary>
	/// ZoomIn also turns on permitZoom. The baseline rotation and field of view are taken before a
	/// one-frame yield.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {

		if (direction == Direction.ZoomIn) movements.permitZoom = true;

		Quaternion oldRotation = movements.GetComponent <Camera>().transform.localRotation;
		float oldZoom = movements.fovCamera.fieldOfView;
		
		float currentMovement = 0;
		yield return null;		

		while (true) {

	        Quaternion currentRotation = movements.GetComponent <Camera>().transform.localRotation;
	        // Euler angles come as 0 to 360 and are mapped to -180 to 180, so 350 becomes -10.
	        // Example for Up with maxVertical 30 and maxHorizontal 40: it needs eulerX at or below
	        // -24 and |eulerY| at or below 24.
	        float eulerX = currentRotation.eulerAngles.x;
	        if (eulerX > 180) eulerX -= 360;
	        float eulerY = currentRotation.eulerAngles.y;
	        if (eulerY > 180) eulerY -= 360;

	        bool end = false;

	        switch (direction) {
		        case Direction.Up:
		        	if (Mathf.Abs (eulerY)<=movements.maxHorizontal*min && eulerX <= -max*movements.maxVertical) end = true;
		        	break;
		        case Direction.Down:
		        	if (Mathf.Abs (eulerY)<=movements.maxHorizontal*min && eulerX >= max*movements.maxVertical) end = true;
		        	break;		        	
		        case Direction.Left:
		        	if (Mathf.Abs (eulerX)<=movements.maxVertical*min && eulerY <= -max*movements.maxHorizontal) end = true;
		        	break;
		        case Direction.Right:
		        	if (Mathf.Abs (eulerX)<=movements.maxVertical*min && eulerY >= max*movements.maxHorizontal) end = true;
		        	break;
		        case Direction.ZoomIn:
		        	if (Mathf.Abs (eulerX)<=movements.maxVertical*min && Mathf.Abs (eulerY)<=movements.maxHorizontal*min && fovIn >= movements.fovCamera.fieldOfView) end = true;
		        	break;
		        case Direction.All:
					// In All mode each frame adds the rotation angle since the previous frame plus
					// the field-of-view change, either way, times zoomWeight; the sum must reach
					// minMovements, 180 by default.
					currentMovement += Mathf.Abs (Quaternion.Angle(movements.GetComponent <Camera>().transform.localRotation, oldRotation));
					currentMovement += Mathf.Abs (movements.fovCamera.fieldOfView - oldZoom) * zoomWeight;
		        	end = (currentMovement >= minMovements);
		        	break;
	        }

	        if (end) break;

			// The baseline is refreshed only after the check, so All sums per-frame changes;
			// without this, each frame would re-add the whole change since the start.
			oldRotation = movements.GetComponent <Camera>().transform.localRotation;
			oldZoom = movements.fovCamera.fieldOfView;
			yield return null;

        }

        // Once any direction is satisfied, the CameraRotation component is switched off.
        movements.enabled = false;
		
	}
	
}

public class SequenceWaitExpansion : SequenceAction {
	
	protected bool terminated;
	
	public void objectRectractShow (ObjectViewer viewer) {
		
		terminated = true;
		
	}

	/// <summary>
	/// Ends only after objectRectractShow has set terminated, which is never cleared.
	/// </summary>
	public override IEnumerator act(SwapScene scene) {
		
		while (!terminated) yield return null;
				
		yield break;
		
	}
	
}

public class SignalClickToSequence : MonoBehaviour {
	
	public SequenceCameraMovements action;
	
	public void clickAction() {
		action.startMovements();
	}
	
}

public class CopyCamera : MonoBehaviour {
	
	public Camera cameraToCopy;

	/// <summary>
	/// Copying once in Awake gives the right projection before the first frame. LateUpdate then
	/// copies again each frame after that frame's Update calls. Position and rotation are not
	/// copied.
	/// </summary>
	protected void Awake() {
		LateUpdate();
	}

	private void LateUpdate () {
		GetComponent <Camera>().fieldOfView = cameraToCopy.fieldOfView;
		GetComponent <Camera>().nearClipPlane = cameraToCopy.nearClipPlane;
		GetComponent <Camera>().farClipPlane  = cameraToCopy.farClipPlane;
		GetComponent <Camera>().orthographicSize = cameraToCopy.orthographicSize;
		GetComponent <Camera>().orthographic = cameraToCopy.orthographic;
		GetComponent <Camera>().aspect = cameraToCopy.aspect;
		GetComponent <Camera>().rect = cameraToCopy.rect;
	}
	
}

public class SetupOrder : MonoBehaviour {
	
	public float correction = 0;
	
	public void setOrder (float o) {
		// Keeps world x and y and sets z to o plus correction. Example: o 5 and correction -0.1
		// give z 4.9.
		transform.position = new Vector3 (transform.position.x, transform.position.y, o+ correction);
	}
	
}

public class ShowObjects : MonoBehaviour {

	/// <summary>
	/// Hides every direct child except obj, matched by instance id, then activates obj. obj is
	/// activated even if it is not a child.
	/// </summary>
	public void showOnly (GameObject obj) {
		int id = obj.GetInstanceID();
		foreach (Transform child in transform) {
			if (id != child.gameObject.GetInstanceID()) child.gameObject.SetActive (false);
		}
		obj.SetActive (true);
	}

}

public class ShowOnly : MonoBehaviour {
	
	public ShowObjects objects;
	public GameObject objectToShow;
	
	/// <summary>
	/// The action value is ignored; every call shows objectToShow.
	/// </summary>
	public void DragAction (Icon.Action action) {
		objects.showOnly (objectToShow);
	}
	
}
