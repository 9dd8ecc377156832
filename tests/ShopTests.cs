/*
 * Drives the in-app shop through its store scene: coin purchases, paid purchases through IAP,
 * restoring purchases and an unavailable store. The constructor adds a crib entry and a consumable
 * milk entry and registers the store scene. Open starts the game with a coin balance, loads the
 * scene and plays the store animation; Buy points the viewer at an item and presses the buy
 * button; Printed returns the "BUY: " line the shop writes to the console. IAP test hooks decide
 * whether billing works and what is paid or owned.
 */
using System;
using System.IO;
using Prime31;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    const string Store = "store", Crib = "com.baby.crib", Milk = "com.baby.milk";

    /// <summary>
    /// The shop sells a crib and milk (consumable). The store scene: the store opening with its
    /// animation and loader, a button placed over a shelf, the buy action and the restore button,
    /// the box shown when the store cannot be reached, the items.
    /// </summary>
    public ShopTests()
    {
        // Entries go under the shared "shop" resource and carry the product ids that the IAP test
        // hooks later mark as paid or owned.
        var shop = ((GameObject)Engine.Resources["shop"]).transform;
        var crib = Host.Child("crib", shop).AddComponent<ShopEntry>();
        crib.index = "crib";
        crib.androidId = Crib;
        var milk = Host.Child("milk", shop).AddComponent<ShopEntry>();
        milk.androidId = Milk;
        milk.consumable = true;
        Engine.Scenes[Store] = () =>
        {
            var scene = Host.SceneRoot(Store);
            scene.gameObject.AddComponent<InputStack>();
            scene.gameObject.AddComponent<Sequence>();
            MainCamera(scene.transform);
            var store = Host.Child("Store", scene.transform);
            // The opening clip lasts half a second, which is why Open waits for the lock to drop
            // and then another half second.
            var clip = new AnimationClip { name = "open", length = 0.5f };
            store.AddComponent<Animation>().AddClip(clip, clip.name);
            store.AddComponent<PlayAnimation>().clip = clip;
            var loader = store.AddComponent<ShopLoader>();
            loader.scene = scene;
            loader.textBox = Host.Child("NoStore", scene.transform).AddComponent<TextBoxShower>();
            // The NoStore box starts hidden, so its activeSelf shows whether the loader reported
            // the store unreachable.
            loader.textBox.gameObject.SetActive(false);
            var reference = Host.Child("Shelf", scene.transform).AddComponent<ButtonPositioningReference>();
            reference.transform.position = new Vector3(1, 0, 10);
            reference.button = Host.Child("BuyButton", scene.transform).AddComponent<MyButton>();
            loader.buttons = new[] { reference };
            var buy = reference.button.gameObject.AddComponent<BuyAction>();
            // The loader holds the buy button's InputObject; the tests see it enabled while the
            // store is open and disabled after closing or when billing is unavailable.
            loader.inputObjects = new[] { buy.gameObject.AddComponent<InputObject>() };
            Host.Child("Restore", scene.transform).AddComponent<RestorePurchases>().errorMessageRef = "store_restore_error";
            var viewer = Host.Child("Viewer", scene.transform);
            viewer.SetActive(false);
            viewer.AddComponent<ObjectViewer>().buyMode = true;
            Item("dress", 20, false, scene);
            Item("hat", 8, false, scene);
            Item("pram", 50, false, scene);
            // With a coin price of 0 the crib cannot be bought with coins, only with money.
            Item("crib", 0, false, scene);
            // Milk is sold three at a time, which is the count recorded after a paid purchase.
            Item("milk", 0, true, scene).buyQuantity = 3;
            scene.gameObject.SetActive(true);
        };
    }

    static ObjectViewerInfo Item(string name, int coins, bool consumable, SwapScene scene)
    {
        var info = Host.Child("Item " + name, scene.transform).AddComponent<ObjectViewerInfo>();
        info.index = name;
        info.coinPrice = coins;
        info.consumable = consumable;
        info.buyable = true;
        return info;
    }

    static T Find<T>(string name) where T : Component { return MySceneManager.getCurrent().transform.Find(name).GetComponent<T>(); }

    static ObjectsData Objects() { return (ObjectsData)MySceneManager.getCurrent().data["objects"].data; }

    /// <summary>Goes to the store scene with these coins and opens the store as its button would.</summary>
    ObjectsData Open(int coins = 0)
    {
        StartGame();
        // Coins are granted before the store loads, so the store opens with this balance.
        Objects().winCoins = coins;
        Objects().change();
        MySceneManager.getManager().loadScene(Store);
        // The wait also requires enabled, because a scene is current one frame before it is
        // enabled.
        RunUntil(() => MySceneManager.getCurrent() != null && MySceneManager.getCurrent().sceneName == Store && MySceneManager.getCurrent().enabled);
        var open = Find<PlayAnimation>("Store");
        open.act();
        Engine.Run(1);
        RunUntil(() => !open.locked);
        Engine.Run(0.5f);
        return Objects();
    }

    /// <summary>The buy button pressed on the item the viewer shows; what the shop printed.</summary>
    static string Buy(string item, bool withCoins)
    {
        var viewer = Find<ObjectViewer>("Viewer");
        viewer.currentInfo = Find<ObjectViewerInfo>("Item " + item);
        var buy = Find<BuyAction>("BuyButton");
        buy.withCoins = withCoins;
        // setupOverlayText with the viewer is sent before ActionSelected, in the order pressing
        // the button on the viewer produces.
        buy.SendMessage("setupOverlayText", viewer);
        return Printed(() => buy.SendMessage("ActionSelected"));
    }

    /// <summary>The shop's last "BUY: " line while a runs.</summary>
    static string Printed(Action a)
    {
        // Console output is redirected to a StringWriter and always restored in finally, even if
        // the action throws. The 0.2 s run gives the result time to print. The last matching line
        // is trimmed of any carriage return; with no such line Last throws
        // InvalidOperationException.
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { a(); Engine.Run(0.2f); }
        finally { Console.SetOut(old); }
        return System.Linq.Enumerable.Last(log.ToString().Split('\n'), l => l.StartsWith("BUY: ")).Trim();
    }

    [Fact]
    public void BuyingWithCoinsSpendsThemAndSavesTheItem()
    {
        var objects = Open(30);
        Assert.True(Find<InputObject>("BuyButton").enabled);

        Assert.Equal("BUY: True", Buy("dress", true));
        // 30 coins minus the dress's 20 leaves 10, and 20 is saved as used.
        Assert.Equal(10, objects.unusedCoins);
        Assert.True(Find<ObjectViewerInfo>("Item dress").owned);
        Assert.Equal(20, PlayerPrefs.GetInt("objects.usedCoins"));
        Assert.Equal("dress", PlayerPrefs.GetString("objects.buyed"));
        Assert.False(objects.premium);
        // The hat's 8 coins fit within the remaining 10.
        Assert.Equal("BUY: True", Buy("hat", true));

        // Going back closes the store and disables the buy button; acting on the store again
        // reopens it.
        BackStack.getBackStack().goBack();
        Engine.Run(1);
        Assert.False(Find<InputObject>("BuyButton").enabled);

        Find<PlayAnimation>("Store").act();
        Engine.Run(1.5f);
        Assert.True(Find<InputObject>("BuyButton").enabled);
        Assert.Equal(new[] { "dress", "hat" }, objects.buyed.Keys);
        // Bought items are saved newline-joined, in purchase order.
        Assert.Equal("dress\nhat", PlayerPrefs.GetString("objects.buyed"));
        Find<RestorePurchases>("Restore").Restore();
        Engine.Run(0.2f);
        Assert.Equal(new[] { "dress", "hat" }, objects.buyed.Keys);
        Assert.Equal("dress\nhat", PlayerPrefs.GetString("objects.buyed"));
        // After the hat 10 − 8 = 2 coins remain; a restore leaves the items and the balance
        // unchanged.
        Assert.Equal(2, objects.unusedCoins);
    }

    [Fact]
    public void CoinsBuyOnlyWhatIsAffordableAndNotOwnedYet()
    {
        var objects = Open(30);
        // The pram (50) exceeds 30 coins, the crib has no coin price, and the second dress is
        // refused as already owned, so only 20 is spent.
        Assert.Equal("BUY: False", Buy("pram", true));
        Assert.Equal("BUY: False", Buy("crib", true));
        Assert.Equal("BUY: True", Buy("dress", true));
        Assert.Equal("BUY: False", Buy("dress", true));
        Assert.Equal(10, objects.unusedCoins);
        Assert.Equal(new[] { "dress" }, objects.buyed.Keys);
    }

    [Fact]
    public void BuyingWithMoneyFailsUnpaidAndGoesThroughOnlyWhenATestPays()
    {
        var objects = Open();
        // Without a test payment both paid purchases fail and nothing is recorded.
        Assert.Equal("BUY: False", Buy("crib", false));
        Assert.Equal("BUY: False", Buy("milk", false));
        Assert.Empty(objects.buyed);
        Assert.False(objects.premium);
        Assert.Empty(IAP.androidPurchasedItems);

        IAP.markPaidForTest(Crib);
        IAP.markPaidForTest(Milk);
        Assert.Equal("BUY: True", Buy("crib", false));
        Assert.Equal("BUY: True", Buy("milk", false));
        Assert.Equal(1, objects.buyed["crib"]);
        Assert.Equal(3, objects.buyed["milk"]);
        // Only the crib appears among Android purchased items, although milk is recorded with
        // quantity 3.
        Assert.Equal(new[] { Crib }, IAP.androidPurchasedItems.ConvertAll(p => p.productId));
        Assert.False(objects.premium);
    }

    [Fact]
    public void RestoringOwnsWhatTheStoreHoldsAndMakesPremium()
    {
        var objects = Open();
        var restore = Find<RestorePurchases>("Restore");
        restore.Restore();
        Engine.Run(0.2f);
        Assert.Empty(objects.buyed);
        Assert.False(objects.premium);
        // With nothing held by the store, a restore shows no message box.
        Assert.Null(UnityEngine.Object.FindObjectOfType<Box.Plain>());

        // Once the store holds the crib, a restore records it, sets premium and saves premium as
        // 1.
        IAP.markOwnedForTest(Crib);
        restore.Restore();
        Engine.Run(0.2f);
        Assert.Equal(1, objects.buyed["crib"]);
        Assert.True(objects.premium);
        Assert.Equal(1, PlayerPrefs.GetInt("objects.premium"));
    }

    [Fact]
    public void WithoutBillingTheStoreStaysClosedAndRestoreSaysSo()
    {
        // Billing is made unavailable before Open, so the loader shows NoStore and keeps the buy
        // button disabled.
        IAP.billingUnavailableForTest = true;
        Open();
        Assert.True(Find<TextBoxShower>("NoStore").gameObject.activeSelf);
        Assert.False(Find<InputObject>("BuyButton").enabled);

        Find<RestorePurchases>("Restore").Restore();
        Engine.Run(0.2f);
        // The failed restore shows a plain box with the text for the restore button's error key.
        Assert.Equal("Purchases could not be restored", UnityEngine.Object.FindObjectOfType<Box.Plain>().text.text);
        // Going back closes the box.
        BackStack.getBackStack().goBack();
        Engine.Frame();
        Assert.Null(UnityEngine.Object.FindObjectOfType<Box.Plain>());
    }
}
