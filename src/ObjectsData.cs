using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's things: what was bought and how many, the coins, the gifts and premium.
/// </summary>
public class ObjectsData : BaseData
{
    public bool premium;
    public Dictionary<string, int> buyed = new Dictionary<string, int>();
    public int usedCoins;
    public int winCoins;
    public List<string> gifts = new List<string>();
    public bool helpCrawlDone;

    /// <summary>
    /// While set, buying does not save; the caller saves with change.
    /// </summary>
    [NonSerialized]
    public bool skipUpdate;

    /// <summary>
    /// The coins won and not spent yet.
    /// </summary>
    public int unusedCoins
    {
        get { return winCoins - usedCoins; }
    }

    /// <summary>
    /// Adds a bought element. A restored purchase is owned once again rather than added to. Premium
    /// is decided by the store: the shop clears it and restores what the store says is owned; a
    /// restored purchase is a paid one, so it makes the player premium, whatever oldPremium (the
    /// flag before the rebuild) was. A new purchase (oldPremium null) may have been paid with coins
    /// and leaves premium as it is.
    /// </summary>
    public void buyElement(string element, bool restoring, bool? oldPremium, bool consumable, int quantity = 1)
    {
        int count;
        buyed.TryGetValue(element, out count);
        buyed[element] = restoring || !consumable ? Math.Max(count, quantity) : count + quantity;
        if (restoring)
        {
            premium = true;
        }
        if (!skipUpdate)
        {
            change();
        }
    }

    /// <summary>
    /// Empties what was bought and won, and saves once.
    /// </summary>
    public void fastReset()
    {
        skipUpdate = false;
        reset();
    }

    protected override void dataStream()
    {
        dataBool(ref premium, "premium");
        dataInt(ref usedCoins, "usedCoins");
        dataInt(ref winCoins, "winCoins");
        dataBool(ref helpCrawlDone, "helpCrawlDone");
        dataStringList(ref gifts, "gifts");
        dataIntDictionary(ref buyed, "buyed");
    }
}
