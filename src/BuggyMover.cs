using UnityEngine;
using System.Collections;

/// <summary>
/// Rolls the buggy forward for time seconds, then loads sceneName (the pram walk's choice).
/// </summary>
public class BuggyMover : ExtendedMonoBehaviour
{
	public string sceneName;
	public float speed = 1;
	public float time = 1;

	public void swapScene ()
	{
		StartCoroutine (move ());
	}

	protected IEnumerator move ()
	{
		float startTime = Time.time;
		while (Time.time - startTime < time) {
			transform.position += transform.forward * speed * Time.deltaTime;
			yield return null;
		}
		LoadScene (sceneName);
	}
}
