namespace TouchGesture
{
    /// <summary>
    /// Receives a tap on its object.
    /// </summary>
    public interface ITouchGesture
    {
        void act();
    }
}
