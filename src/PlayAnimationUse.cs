/// <summary>
/// A PlayAnimation for using a place: its object gets startPlayAnimationUse(reverse) before and
/// endPlayAnimationUse(reverse) after.
/// </summary>
public class PlayAnimationUse : PlayAnimation
{
    protected override string message
    {
        get { return "PlayAnimationUse"; }
    }
}
