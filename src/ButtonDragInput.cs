using UnityEngine;

/// <summary>
/// A button of a bar: a tap clicks it; dragged out and let go over a drop area, the item it gives
/// now (its InputHighlighterButton's kinds) is dropped there.
/// </summary>
public class ButtonDragInput : ButtonInput, DragGesture.IDragGesture
{
    public void drag(DragGesture.DragInfo info)
    {
        var highlighter = GetComponent<InputHighlighterButton>();
        if (!info.stop || highlighter == null || highlighter.properties == null)
        {
            return;
        }
        var area = DropArea.at(info.endPos);
        if (area != null)
        {
            area.drop(highlighter.properties);
        }
    }
}
