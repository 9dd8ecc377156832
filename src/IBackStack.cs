/// <summary>
/// Something that the back button can close; back returns false when it does not close now.
/// </summary>
public interface IBackStack
{
    bool back();
}
