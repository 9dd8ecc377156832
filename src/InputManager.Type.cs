public partial class InputManager
{
    /// <summary>
    /// The input profiles a scene switches between.
    /// </summary>
    public enum Type
    {
        Standard,
        Minigame,
        ObjectViewer
    }
}
