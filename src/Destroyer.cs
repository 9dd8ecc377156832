using UnityEngine;

/// <summary>
/// Frees what the previous scene left behind.
/// </summary>
public class Destroyer : MonoBehaviour
{
    public void cleanMemory()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
