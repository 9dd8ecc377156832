using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slide-open bar of buttons.
/// </summary>
public class BarDragInfo : MonoBehaviour
{
    /// <summary>
    /// Buttons of the bar that take no input now.
    /// </summary>
    public List<GameObject> disabledButtons = new List<GameObject>();

    protected GameObject activeButton;

    public void setActiveButton(GameObject button)
    {
        activeButton = button;
    }
}
