using UnityEngine;

/// <summary>
/// The GUI above the others; activeText is the text it holds active, let go when a text changes
/// state.
/// </summary>
public class TopLevelGUI : MonoBehaviour
{
    public SelectableText activeText;
}
