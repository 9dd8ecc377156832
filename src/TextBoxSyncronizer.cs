using TMPro;
using UnityEngine;

/// <summary>
/// Copies its text into a text box, as when the selectable text it belongs to is chosen.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class TextBoxSyncronizer : MonoBehaviour
{
    public TMP_Text textBox;

    public void syncronize()
    {
        textBox.text = GetComponent<TMP_Text>().text;
    }
}
