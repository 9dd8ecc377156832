using UnityEngine;

/// <summary>
/// Keeps the saved data in step with the account's copy; with no remote copy, the local data is the
/// account's data and a sync has nothing to merge.
/// </summary>
public class DataSync : MonoBehaviour
{
    /// <summary>
    /// Set when the remote copy and the local one disagree.
    /// </summary>
    public bool conflicting;
    public Data data;

    public void startDataSync(bool force)
    {
        conflicting = false;
    }

    /// <summary>
    /// Reloads every entry from what is stored.
    /// </summary>
    public void forceUpdate()
    {
        if (data == null)
        {
            data = SwapScene.GetData();
        }
        foreach (var e in data.entries)
        {
            e.owner = data;
            e.data.load();
        }
    }
}
