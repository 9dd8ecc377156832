/// <summary>
/// The easing curves Easer knows.
/// </summary>
public enum EaserEase
{
    Linear,
    QuadIn,
    QuadOut,
    QuadInOut,
    CubicIn,
    CubicOut,
    CubicInOut,
    SineInOut
}
