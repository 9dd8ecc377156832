using UnityEngine;

/// <summary>
/// The GUI over the scene's texts: the text box being edited, if any.
/// </summary>
public class TopLevelGUI : MonoBehaviour
{
    public TextBox activeText;
}
