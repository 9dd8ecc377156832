using TMPro;
using UnityEngine;

/// <summary>
/// Text showing the translation of baseString. update() writes it again, as after a change of
/// language or of baseString, and marks the text as updated.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class SyncronizeOverText : ExtendedMonoBehaviour
{
    public string baseString;
    [HideInInspector]
    public bool updated;

    protected void Start()
    {
        update();
    }

    public void update()
    {
        GetComponent<TMP_Text>().text = TranslatedString(baseString);
        updated = true;
    }
}
