using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A box the player types a text into; the text is the input field's.
/// </summary>
[RequireComponent(typeof(InputField))]
public class TextBox : MonoBehaviour
{
    public string text
    {
        get { return GetComponent<InputField>().text; }
        set { GetComponent<InputField>().text = value; }
    }
}
