using TMPro;
using UnityEngine;

/// <summary>
/// Text showing the translation of baseString. update() writes it again, as after a change of
/// language, and marks the text as updated; a new baseString is written at once.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class SyncronizeOverText : ExtendedMonoBehaviour
{
    [SerializeField]
    protected string baseStringValue;
    public string baseString
    {
        get { return baseStringValue; }
        set { baseStringValue = value; update(); }
    }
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
