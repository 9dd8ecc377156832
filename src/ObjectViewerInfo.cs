using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An item the viewer shows: what it costs and how it is bought.
/// </summary>
public class ObjectViewerInfo : MonoBehaviour
{
    /// <summary>
    /// The kinds of item; a slot (ObjectOwner) and an ObjectCollection take one kind.
    /// </summary>
    public enum Cathegory
    {
        None, Dress, Hair, Pram, Outdoor, Quilt, Toy, Food, Diaper, Medicine
    }

    public int coinPrice;
    public bool buyed;
    public bool consumable;
    public string productName;
    public int buyQuantity = 1;
    public string[] extraProductNames;
    public int[] extraProductQuantities;

    /// <summary>
    /// The item's name among the bought elements, the gifts and its ObjectCollection.
    /// </summary>
    public string index;
    public Cathegory cathegory;
    /// <summary>
    /// The group of the viewer the item is listed in.
    /// </summary>
    public SwipeAction.Cathegory swipeCathegory;
    /// <summary>
    /// Sold in the store; an item that is not sold is owned from the start.
    /// </summary>
    public bool buyable;
    /// <summary>
    /// Partly bought: the store still shows it.
    /// </summary>
    public bool partialBuy;
    public bool forBaby = true;
    public bool draggable = true;
    public bool worksWithExclusiveMode;
    /// <summary>
    /// With changeCoins, the store asks for this item in coins (withCoins) or in money.
    /// </summary>
    public bool changeCoins;
    public bool withCoins = true;
    public int maximumObjects;
    /// <summary>
    /// The hunger this food gives, and how far from it the baby still takes it.
    /// </summary>
    public float feedCenter;
    public float feedHalfSize;
    public string connectedObjectiveParameter;
    public int quiltNumber;
    /// <summary>
    /// The hair model this item puts on the baby; it fits the setups (hair numbers) that hold it.
    /// </summary>
    public int hairNumber = -1;
    /// <summary>
    /// Worn now, as a hairstyle or as an accessory.
    /// </summary>
    public bool hairCurrent;
    public bool hairAccessoryCurrent;
    public string objectsDataString = "objects";

    protected ObjectsData objectsData
    {
        get { return SwapScene.GetScene(transform).data[objectsDataString].data as ObjectsData; }
    }

    /// <summary>
    /// The element a purchase is kept under, as the shop names it.
    /// </summary>
    protected string element
    {
        get { return string.IsNullOrEmpty(productName) ? index : productName; }
    }

    /// <summary>
    /// The slots of the scene.
    /// </summary>
    protected ObjectOwner[] owners
    {
        get { return SwapScene.GetScene(transform).GetComponentsInChildren<ObjectOwner>(true); }
    }

    /// <summary>
    /// How many were bought.
    /// </summary>
    public int buyedObjects
    {
        get
        {
            int count;
            return objectsData.buyed.TryGetValue(element, out count) ? count : 0;
        }
    }

    /// <summary>
    /// How many the player has: those bought, else one of an item that is not sold or was a gift.
    /// </summary>
    public int ownedObjects
    {
        get { return Mathf.Max(buyedObjects, !buyable || objectsData.gifts.Contains(index) ? 1 : 0); }
    }

    public bool owned
    {
        get { return ownedObjects > 0; }
    }

    /// <summary>
    /// Out of the store the viewer shows what the player has.
    /// </summary>
    public bool showed
    {
        get { return owned; }
    }

    /// <summary>
    /// The slots for this kind of item, and those holding this item.
    /// </summary>
    public int totalObjects
    {
        get { return owners.Count(o => o.cathegory == cathegory); }
    }

    public int selectedObjects
    {
        get { return owners.Count(o => o.owned == this); }
    }

    /// <summary>
    /// Sent by the viewer before it shows the item: bought follows the saved data.
    /// </summary>
    protected void updateSync()
    {
        buyed = buyedObjects > 0;
    }

    public bool canBeHair(IEnumerable<int> setups)
    {
        return setups.Contains(hairNumber);
    }

    /// <summary>
    /// Puts the item in the scene's first slot of its kind: with replace in place of what the slot
    /// holds, else only in an empty slot.
    /// </summary>
    public void insert(bool replace)
    {
        foreach (var owner in owners)
        {
            if (owner.cathegory == cathegory && (replace || owner.owned == null))
            {
                owner.GetComponent<SlotPositioning>().addObject(GetComponent<ConnectedPrefab>());
                owner.owned = this;
                return;
            }
        }
    }

    /// <summary>
    /// Puts a bought item where it goes, if a slot of its kind is free.
    /// </summary>
    public void tryInsert()
    {
        insert(false);
    }
}
