using UnityEngine;

/// <summary>
/// A bar button that is dragged out of its bar.
/// </summary>
public class ButtonDragInput : MonoBehaviour
{
    public bool selected;

    public void unselect()
    {
        selected = false;
    }
}
