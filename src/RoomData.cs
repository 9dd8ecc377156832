using System;

/// <summary>
/// The saved state of the baby's room; a new game resets it.
/// </summary>
[Serializable]
public class RoomData : BaseData
{
    protected override void dataStream()
    {
    }
}
