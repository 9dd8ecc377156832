using UnityEngine;

/// <summary>
/// A button of a bar: a tap clicks it, a drag on it drags the bar.
/// </summary>
public class ButtonDragInput : ButtonInput, DragGesture.IDragGesture
{
    public void drag(DragGesture.DragInfo info)
    {
        var bar = GetComponentInParent<BarDragInfo>();
        if (bar != null)
        {
            ((DragGesture.IDragGesture)bar).drag(info);
        }
    }
}
