using UnityEngine;

/// <summary>
/// An item the viewer shows: what it costs and how it is bought.
/// </summary>
public class ObjectViewerInfo : MonoBehaviour
{
    public int coinPrice;
    public bool buyed;
    public bool consumable;
    public string productName;
    public int buyQuantity = 1;
    public string[] extraProductNames;
    public int[] extraProductQuantities;

    /// <summary>
    /// Puts a bought item where it goes.
    /// </summary>
    public void tryInsert()
    {
    }
}
