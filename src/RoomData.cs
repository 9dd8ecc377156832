using System;

/// <summary>
/// The saved state of the baby's room; a new game resets it.
/// </summary>
[Serializable]
public class RoomData : BaseData
{
    public bool quiltExpanded;

    protected override void dataStream()
    {
        dataBool(ref quiltExpanded, "quiltExpanded");
    }
}
