using System;

/// <summary>
/// The baby's progress: when it was born in the game, and the points earned caring for it.
/// </summary>
public class BabyStatusData : BaseData
{
    public DateTime creationTime = DateTime.Now;
    public int parentPoints;
    public int happyPoints;

    protected override void dataStream()
    {
        dataDateTime(ref creationTime, "creationTime");
        dataInt(ref parentPoints, "parentPoints");
        dataInt(ref happyPoints, "happyPoints");
    }
}
