using UnityEngine;

/// <summary>
/// Carries the text typed in one box over to another, as when the chosen option swaps the box shown.
/// </summary>
public class TextBoxSyncronizer : MonoBehaviour
{
    public TextBox from;
    public TextBox to;

    public void syncronize()
    {
        to.text = from.text;
    }
}
