using System.Collections;
using UnityEngine;

/// <summary>
/// A text laid out over the pages below it. Laying a page out takes a frame; updated tells when
/// every page is done.
/// </summary>
public class BookText : MonoBehaviour {
	public bool updated { get; protected set; }

	public void updateAll() {
		updated = false;
		StopCoroutine("layout");
		StartCoroutine("layout");
	}

	protected IEnumerator layout() {
		foreach (var page in GetComponentsInChildren<TMPro.TMP_Text>(true)) {
			page.ForceMeshUpdate();
			yield return null;
		}
		updated = true;
	}
}
