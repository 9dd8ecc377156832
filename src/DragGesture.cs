using UnityEngine;

/// <summary>
/// Lets drags reach the object's IDragGesture behaviours.
/// </summary>
public class DragGesture : InputController
{
    public interface IDragGesture
    {
        void drag(DragGesture.DragInfo info);
    }

    /// <summary>
    /// One frame of a drag: start on the first, ping on the ones that follow, stop when the finger
    /// is lifted. Positions are in screen pixels.
    /// </summary>
    public struct DragInfo
    {
        public bool start;
        public bool ping;
        public bool stop;
        public Vector2 startPos;
        public Vector2 endPos;
    }
}
