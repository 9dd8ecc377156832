using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a message box; a new scene starts with none shown.
/// </summary>
public class TextBoxShower : MonoBehaviour
{
    protected static List<TextBoxShower> shown = new List<TextBoxShower>();

    public static void resetAll()
    {
        shown.Clear();
    }

    public void show()
    {
        gameObject.SetActive(true);
        shown.Add(this);
    }
}
