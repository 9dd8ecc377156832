using TouchGesture;
using UnityEngine;

/// <summary>
/// A button: a tap clicks it once, until it is unselected; its object gets clickAction and the
/// objects above it ButtonClicked.
/// </summary>
public class ButtonInput : InputController, ITouchGesture
{
    public bool clicked;

    public void act()
    {
        if (clicked)
        {
            return;
        }
        clicked = true;
        var button = GetComponent<MyButton>();
        if (button != null)
        {
            button.pressIcon();
        }
        SendMessage("clickAction", SendMessageOptions.DontRequireReceiver);
        SendMessageUpwards("ButtonClicked", gameObject, SendMessageOptions.DontRequireReceiver);
    }

    public void unselect()
    {
        clicked = false;
        var button = GetComponent<MyButton>();
        if (button != null)
        {
            button.pressIcon(false);
        }
    }
}
