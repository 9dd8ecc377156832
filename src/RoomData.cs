using System;

/// <summary>
/// The saved state of the baby's room; a new game resets it.
/// </summary>
[Serializable]
public class RoomData : BaseData
{
    /// <summary>
    /// The quilt on the cradle, and whether it is spread over the baby.
    /// </summary>
    public int quiltNumber;
    public bool quiltExpanded;

    protected override void dataStream()
    {
        dataInt(ref quiltNumber, "quiltNumber");
        dataBool(ref quiltExpanded, "quiltExpanded");
    }
}
