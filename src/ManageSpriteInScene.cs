/*
 * Places an animated sprite in the world, then shows it with its followers and accessory children
 * each time the component is enabled, and hides them all on disable. When time is set, it switches
 * itself off after that delay. A linked sync component can keep it hidden. Setup is idempotent and
 * is run from OnEnable as well as Start, so the cached animator and renderer exist before enabling
 * uses them.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(UnityEngine.Renderer))]
public partial class ManageSpriteInScene : MonoBehaviour
{
	public float depth = 10;
	/// <summary>
	/// Applied to the animator only when zero or above.
	/// </summary>
	public float speed = -1;
	/// <summary>
	/// Seconds the sprite stays shown after enabling; a negative value keeps it shown until
	/// disabled from outside.
	/// </summary>
	public float time = -1;
	/// <summary>
	/// When zero or above, replaces time after the first timed show, so later shows use this delay.
	/// </summary>
	public float nextTime = -1;
	public Camera refCamera;
	public MonoBehaviour[] followers;
	public GUISync sync;
	public GUITexture reference;
	protected Animator animator;
	protected UnityEngine.SpriteRenderer renderer;
	protected bool started = false;
	protected IAccessoryObject[]accessoryObjects;

	/// <summary>
	/// True when there is no sync, the sync is disabled, or it reports a match and its GameObject
	/// is active.
	/// </summary>
	public bool actived() {
		return sync == null || !sync.enabled || (sync.match && sync.gameObject.activeSelf);
	}
	
	private void Awake ()
	{
		// The true argument includes inactive children; each result is later cast to
		// MonoBehaviour, so implementers must be MonoBehaviours.
		accessoryObjects = GetComponentsInChildren<IAccessoryObject> (true);
	}

	/// <summary>
	/// Runs once. Without a reference, keeps the parent's screen position at the given depth;
	/// otherwise takes the reference's viewport position at that depth.
	/// </summary>
	public void Setup()
	{
		if (started)
			return;
		started = true;
		if (refCamera == null)
			refCamera = Camera.main;
		if (reference == null)
		{
			var screenPos = refCamera.WorldToScreenPoint(transform.parent.position);
			screenPos.z = depth;
			transform.position = refCamera.ScreenToWorldPoint(screenPos);
		}
		else
		{
			// The reference position is treated as screen fractions: 0.5, 0.5 on a 1024 by 768
			// screen becomes pixel 512, 384, then is pushed depth units from the camera.
			var screenPos = reference.transform.position;
			screenPos.x *= Screen.width;
			screenPos.y *= Screen.height;
			screenPos.z = depth;
			transform.position = refCamera.ScreenToWorldPoint(screenPos);
		}
		animator = GetComponent<Animator> ();
		renderer = GetComponent<UnityEngine.SpriteRenderer>();
		if (speed >= 0)
			animator.speed = speed;
	}
	
	protected void Start ()
	{
		Setup();
	}
	
	protected void OnEnable()
	{
		// On the first enable Unity calls OnEnable before Start, so Setup runs here; otherwise
		// renderer and animator would still be null.
		if (!started)
			Start();

		if (actived ())
			StartCoroutine (enabling ());
	}
	
	protected IEnumerator enabling()
	{
		renderer.enabled = true;
		animator.Play (0);
		foreach (var f in followers)
			f.enabled = true;
		foreach (var accesory in accessoryObjects)
			((MonoBehaviour)accesory).enabled = true;
		
		if (time < 0)
			yield break;
		
		// The current delay is kept before time is overwritten, so the first show with time 2 and
		// nextTime 1 lasts 2 seconds and later shows last 1.
		var t = time;
		if (nextTime >= 0)
			time = nextTime;
		
		yield return new WaitForSeconds(t);
		// Disabling triggers OnDisable, which hides the renderer and switches off the followers
		// and accessories.
		enabled = false;
	}
	
	protected void OnDisable()
	{
		foreach (var f in followers)
			f.enabled = false;
		// Stops a pending timed disable, so a stale timer cannot switch off a later show.
		StopAllCoroutines ();
		renderer.enabled = false;
		foreach (var accesory in accessoryObjects)
			((MonoBehaviour)accesory).enabled = false;
	}
}
