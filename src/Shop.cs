/*
 * Sells in-app products through the Prime31 IAP layer on Google billing and records ownership in
 * ObjectsData. init runs once: it indexes the child ShopEntry components by normalIndex and by
 * every product id, subscribes to GoogleIABManager events, starts billing with the Gold public key
 * and waits for the billing-supported answer. updateInformations and buyObject call init first,
 * then start a request and spin until a callback sets completed. retrievePurchases runs
 * updateInformations with inRetrievePurchases set, which changes how purchases are applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// require Prime31 IAP package

using Prime31;

public class Shop : MonoBehaviour
{
    public string androidPublicKey;
    public string androidPublicKeyGold;
    public string cantMakePaymentsIOS;

    public string objectsDataString;

    protected bool operation = false;

    protected bool supported = false;
    protected string supportedError = null;

    protected bool completed = false;

    /// <summary>
    /// entries is keyed by normalIndex; ids maps every product id from each entry's enumerator to
    /// that entry, and a later entry replaces an earlier one on a repeated id.
    /// </summary>
    protected Dictionary<string, ShopEntry> entries;
    protected Dictionary<string, ShopEntry> ids;

    public bool success { get; protected set; }

    protected bool oldPremium;

    protected ObjectsData objectsData;

    protected bool inRetrievePurchases = false;

    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    public ShopEntry this[string idx] {
        get {
            if (entries.ContainsKey(idx)) {
                return entries[idx];
            }

            return null;
        }
    }

    protected void Awake ()
    {
        StartCoroutine(init());
    }

    protected IEnumerator init ()
    {

        // Waits for a running request, then returns at once if setup already happened; a non-null
        // objectsData marks setup as done.
        while (operation)
            yield return null;

        if (objectsData != null)
            yield break;

        operation = true;

        objectsData = MySceneManager.getCurrent().data[objectsDataString].data as ObjectsData;

        entries = new Dictionary<string, ShopEntry>();
        ids = new Dictionary<string, ShopEntry>();

        foreach (ShopEntry e in GetComponentsInChildren<ShopEntry>()) {
            entries[e.normalIndex] = e;
            foreach (string id in e) {
                ids[id] = e;
            }
        }

        GoogleIABManager.billingSupportedEvent += billingSupportedCallback;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedCallback;
        GoogleIABManager.queryInventorySucceededEvent += androidQueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += androidQueryInventoryFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseAndroidSuccess;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseAndroidFail;

        // Assumed supported until a billing callback answers; both billing callbacks set
        // completed.
        supported = true;

        string publicKey = androidPublicKeyGold;

        completed = false;

        IAP.init(publicKey);

        while (!completed)
            yield return null;

        operation = false;
    }

    protected void billingSupportedCallback ()
    {
        supported = true;
        completed = true;
    }

    protected void billingNotSupportedCallback (string err)
    {
        supported = false;
        supportedError = err;
        completed = true;
    }

    /// <summary>
    /// Copies the store title, price and currency onto the entry that owns each returned product
    /// id; unknown ids and a null list are ignored.
    /// </summary>
    protected void purchaseCallback (List<IAPProduct> products)
    {
        if (products != null) {
            foreach (IAPProduct p in products) {
                if (ids.ContainsKey(p.productId)) {
                    ShopEntry e = ids[p.productId];

                    e.title = p.title;
                    e.price = p.price;
                    e.currencyCode = p.currencyCode;
                }
            }
        }
    }

    // ANDROID
    protected void androidQueryInventorySucceededEvent (List<GooglePurchase> buy, List<GoogleSkuInfo> info)
    {
        success = true;
        completed = true;
    }

    protected void androidQueryInventoryFailedEvent (string err)
    {
        success = false;
        completed = true;
    }

    protected void boolCallback (bool result, string id)
    {
        success = result;
        completed = true;
    }

    protected void consumePurchaseAndroidSuccess (GooglePurchase googlePurchase)
    {
        completed = true;
    }

    protected void consumePurchaseAndroidFail (string error)
    {
        completed = true;
    }

    // **********

    public IEnumerator updateInformations (Action<bool> result)
    {
        yield return StartCoroutine(init());

        if (!supported) {
            result(false);

            yield break;
        }

        operation = true;

        List<string> idsArrayList = new List<string>();
        foreach (KeyValuePair<string, ShopEntry> e in entries) {
            foreach (string id in e.Value) {
                idsArrayList.Add(id);
            }
        }
        string[] idsArray = idsArrayList.ToArray();

        completed = false;

        // purchaseCallback only fills in titles and prices. The wait ends when a handler that sets
        // completed runs, such as the inventory query events, which also set success.
        IAP.requestProductData(idsArray, idsArray, purchaseCallback);

        while (!completed)
            yield return null;

        // Ownership of what the store sells is rebuilt from scratch: premium and the store's
        // entries in buyed are reset (what was bought with coins stays), then every owned
        // non-consumable product is applied again. skipUpdate holds back updates until change is
        // called.
        if (success) {
            objectsData.skipUpdate = true;
            oldPremium = objectsData.premium;
            objectsData.premium = false;
            foreach (string e in entries.Keys)
                objectsData.buyed.Remove(e);

            foreach (GooglePurchase p in IAP.androidPurchasedItems) {
                // Consumable products are not restored from the purchase list, and buyElement's
                // second argument is true, as on every restore path.
                if (ids.ContainsKey(p.productId) && !ids[p.productId].consumable) {
                    objectsData.buyElement(ids[p.productId].index, true, oldPremium, false);
                }
            }

            // During retrievePurchases, updates stay held back; otherwise they resume and change()
            // publishes the rebuilt state.
            objectsData.skipUpdate = inRetrievePurchases;
            objectsData.change();
        }

        result(success);

        operation = false;
    }

    public IEnumerator buyObject (string element, Action<bool> result, ObjectViewerInfo info, int i = 0, bool withCoins = false)
    {
        yield return StartCoroutine(init());

        if (!supported) {
            result(false);

            yield break;
        }

        operation = true;

        completed = false;

        if (withCoins) {
            // A coin purchase needs enough unused coins, a positive price, and the item not yet
            // owned unless it is consumable. Example: 50 unused coins and a price of 30 succeed; a
            // price of 0 fails.
            success = (objectsData.unusedCoins >= info.coinPrice && info.coinPrice > 0) && (!info.buyed || info.consumable);
        } else {
            print("BUY: " + (entries[element].consumable || entries[element].consumableNew) + " " + entries[element].getId(0));

            // Consumable items first consume any copy of their first product id, waiting for a
            // consume callback, before purchasing it again.
            if (entries[element].consumable || entries[element].consumableNew) {
                GoogleIAB.consumeProduct(entries[element].getId(0));

                while (!completed)
                    yield return null;

                completed = false;

                IAP.purchaseConsumableProduct(entries[element].getId(0), boolCallback);
            } else {
                IAP.purchaseNonconsumableProduct(entries[element].getId(i), boolCallback);
            }

            // For consumable entries a consume request for id i follows the purchase; the purchase
            // and consume callbacks all set completed.
            if (entries[element].consumable) {
                GoogleIAB.consumeProduct(entries[element].getId(i));

                while (!completed)
                    yield return null;
            }

            while (!completed)
                yield return null;
        }

        print("BUY: " + success);

        if (success) {
            // Coins are charged only for live purchases, not when purchases are being reapplied.
            if (withCoins && !inRetrievePurchases)
                objectsData.usedCoins += info.coinPrice;

            info.buyed = true;

            // Grants productName when it is set, otherwise the element key.
            string tmpElement = info.productName != string.Empty ? info.productName : element;

            if (!inRetrievePurchases) {
                info.tryInsert();
                if (tmpElement != string.Empty)
                    objectsData.buyElement(tmpElement, false, null, info.consumable, info.buyQuantity);
            } else {
                if (tmpElement != string.Empty)
                    objectsData.buyElement(tmpElement, true, oldPremium, info.consumable, info.buyQuantity);
            }

            // extraProductQuantities is read at the same index, so it must be at least as long as
            // extraProductNames.
            for (int j = 0; j < info.extraProductNames.Length; j++) {
                if (!inRetrievePurchases)
                    objectsData.buyElement(info.extraProductNames[j], false, null, info.consumable, info.extraProductQuantities[j]);
                else
                    objectsData.buyElement(info.extraProductNames[j], true, oldPremium, info.consumable, info.extraProductQuantities[j]);
            }
        }

        result(success);

        operation = false;
    }

    public IEnumerator retrievePurchases (Action<bool> result)
    {
        // updateInformations and buyObject read this flag while the update runs; it is cleared
        // only after the update finishes.
        inRetrievePurchases = true;
        yield return StartCoroutine(updateInformations(result));
        inRetrievePurchases = false;
    }
}

public class ShopEntry : MonoBehaviour, IEnumerable<string>
{
    public string index;

    public string iOSId;
    public string androidId;
    public string iOSIdGold;
    public string[] extraIOSIds;
    public string[] extraAndroidIds;

    public bool consumable;
    public bool consumableNew;

    public string title;
    public string price;
    public string currencyCode;

    public string iOSGoldPrefix = "gold_";

    IEnumerator<string> IEnumerable<string>.GetEnumerator ()
    {
        // foreach over a ShopEntry uses this generic enumerator, because both enumerators are
        // explicit implementations. It yields getId for 0 through the longer extra array's length.
        // Example: 2 Android extras and 1 iOS extra give getId(0), getId(1) and getId(2).
        for (int i = 0; i < Mathf.Max(extraIOSIds.Length, extraAndroidIds.Length) + 1; i++) {
            yield return getId(i);
        }
    }

    IEnumerator IEnumerable.GetEnumerator ()
    {
        // This form stops at the shorter array's length, so the same entry yields only getId(0)
        // and getId(1).
        for (int i = 0; i < Mathf.Min(extraIOSIds.Length, extraAndroidIds.Length) + 1; i++) {
            yield return getId(i);
        }
    }

    protected string selectId (string id1, string id2)
    {
        if (id1 == string.Empty)
            return id2;
        return id1;
    }

    protected string resolveId (int i, string e0, string[] es)
    {
        // Index 0 is the main id, and i selects es[i-1]; indexes past the array give an empty
        // string.
        if (i == 0)
            return e0;
        if (i > es.Length)
            return string.Empty;
        return es[i-1];
    }

    protected string resolveIOS (int i)
    {
        string es = string.Empty;
        // Concatenating with the empty string turns a null id into an empty one, so selectId falls
        // through to the next candidate.
        string ns = es + resolveId(i, iOSId, extraIOSIds);

        return ns;
    }

    protected string resolveAndroid (int i)
    {
        return resolveId(i, androidId, extraAndroidIds);
    }

    public string id { get {
            return getId(0);
    } }

    public string getId (int i)
    {
        // Prefers the Android id, then the iOS id, then the GameObject name, moving on only when
        // the previous candidate is the empty string.
        string pId = selectId(resolveAndroid(i), resolveIOS(i));

        return selectId(pId, name);
    }

    public string normalIndex { get {
            if (index == string.Empty)
                return name;
            return index;
    } }
}
