/*
 * Attaches a text label to the parent sprite's manager and rocks it about the z axis in repeated
 * swings while enabled. The label sits delta units from the sprite. Start is idempotent and is
 * also called from OnEnable and OnDisable, so the manager and text are cached before either is
 * used, and the manager's own Setup runs first so the offset starts from the sprite's final
 * position.
 */
using UnityEngine;
using System.Collections;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class ManageTextWithSprite : MonoBehaviour, ManageSpriteInScene.IAccessoryObject {
	public Vector2 delta = new Vector2(0,1);
	public float rotationSpeed = 50;
	public float rotationAngle = 3;
	public float initialWait = 0.5f;
	public float nextWait = 0.5f;
	/// <summary>
	/// A negative value makes the inner swing loop run without end.
	/// </summary>
	public int numberOfRepetitions = 3;
	
	private float currentRotation = 0;
	private ManageSpriteInScene manager;
	private TextMeshPro text;
	
	void Start()
	{
		// The cached text acts as the "already set up" flag.
		if (text != null)
			return;
		manager = GetComponentInParent<ManageSpriteInScene>();
		manager.Setup();
		transform.position = manager.transform.position + (Vector3)delta;
		text = GetComponent<TextMeshPro>();
	}
	
	/// <summary>
	/// A complete swing ends at plus or minus rotationAngle; otherwise it ends on reaching or
	/// crossing zero. With rotationAngle 3, clockwise complete ends at -3 or below, and
	/// counterclockwise incomplete ends at 0 or above.
	/// </summary>
	private bool CheckEndRotation(bool clockwise, bool complete = true)
	{
		var outsideAngle = complete ? rotationAngle : 0;
		if (clockwise)
			return currentRotation <= -outsideAngle;
		else
			return currentRotation >= outsideAngle;
	}
	
	private IEnumerator Rotate(bool clockwise, bool complete = true)
	{
		// The step is fixed from the frame the coroutine starts, so later frames move by that same
		// amount, whatever their own deltaTime.
		var step = (clockwise ? -1 : 1) * Time.deltaTime * rotationSpeed;
		var end = CheckEndRotation(clockwise, complete);
		while(!end)
		{
			// Clamping keeps the angle within plus or minus rotationAngle, even when the step
			// overshoots.
			currentRotation = Mathf.Clamp(currentRotation + step, -rotationAngle,rotationAngle);
			end = CheckEndRotation(clockwise, complete);
			// When a complete swing reaches its limit, the angle is reset to 0 before it is
			// written to the transform.
			if (complete && end)
				currentRotation = 0;
			var angles = transform.eulerAngles;
			angles.z = currentRotation;
			transform.eulerAngles = angles;
			yield return null;
		}
	}
	
	private IEnumerator Animation()
	{
		currentRotation = 0;
		if (initialWait != 0)
			yield return new WaitForSeconds(initialWait);
		while(true)
		{
			// The last repetition's counterclockwise swing is incomplete, so it stops at zero
			// instead of the far limit.
			for (int i = 0; i < numberOfRepetitions || numberOfRepetitions < 0; ++i)
			{
				yield return StartCoroutine(Rotate(true));
				yield return StartCoroutine(Rotate(false,i != numberOfRepetitions - 1));
			}
			yield return StartCoroutine(Rotate(true, false));
			if (nextWait != 0)
				yield return new WaitForSeconds(nextWait);
		}
	}
	
	private void OnEnable()
	{
		Start();
		text.enabled = true;
		// Stops any running animation before starting a fresh one from angle zero.
		StopAllCoroutines();
		StartCoroutine(Animation());
	}
	
	private void OnDisable()
	{
		Start();
		text.enabled = false;
		StopAllCoroutines();
	}
}
