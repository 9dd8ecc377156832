using UnityEngine;

/// <summary>
/// Shows on its text the translation of baseString, again whenever baseString changes.
/// </summary>
public class SyncronizeOverText : ExtendedMonoBehaviour {
	public string baseString;

	protected string shown;

	protected void Update() {
		if (shown == baseString)
			return;
		shown = baseString;
		GetComponent<TMPro.TMP_Text>().text = TranslatedString(baseString);
	}
}
