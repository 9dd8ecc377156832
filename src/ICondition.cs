/// <summary>
/// A test that lets something happen, as the viewer's boxTests do.
/// </summary>
public interface ICondition
{
    bool Test();
}
