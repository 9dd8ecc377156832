using TouchGesture;
using UnityEngine;

/// <summary>
/// A button: a tap clicks it once, until it is unselected; its object gets clickAction (unless a
/// viewer's input that is on sends it) and the objects above it ButtonClicked.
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
        // A viewer's own input, while it is on, sends the viewer its click.
        var viewerInput = GetComponent<ObjectViewerInput>();
        if (viewerInput == null || !viewerInput.enabled)
        {
            SendMessage("clickAction", SendMessageOptions.DontRequireReceiver);
        }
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
