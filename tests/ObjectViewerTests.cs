/*
 * Drives the object viewer through simulated touches and back presses on a scene built for each
 * test. The tests cover opening, swiping between items and closing, which items a store shows, a
 * failing condition that shows a text box instead, and which inputs stay on while the viewer is
 * open. They also cover how a tree of info components computes a number from owned counts, and how
 * a bought item lands in a free owner slot and survives save and load. Each test starts the game
 * and builds the closet button and its items with Viewer. Touch then feeds one finger path frame
 * by frame and lets time run so the open and close animations settle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectViewerTests : GameTest
{
    /// <summary>
    /// corner is one tenth of each coordinate of twice center, so it matches the 0.1 screen
    /// fractions where Viewer places the closet button; center is where taps close the viewer and
    /// drags start.
    /// </summary>
    static readonly Vector2 center = new Vector2(640, 360), corner = new Vector2(128, 72);

    /// <summary>
    /// Counts the objectSelected messages an item receives, so a test can tell whether closing the
    /// viewer selected that item.
    /// </summary>
    class Selected : MonoBehaviour
    {
        public int count;
        void objectSelected() { count++; }
    }

    /// <summary>
    /// A condition whose Test always fails, used as a box test to keep the viewer from opening.
    /// </summary>
    class Refuse : MonoBehaviour, ICondition
    {
        public bool Test() { return false; }
    }

    /// <summary>
    /// A closet button in the corner with a viewer over items (inactive), one per flag
    /// telling whether the item is sold; the main camera shows the open viewer.
    /// </summary>
    static ObjectViewer Viewer(bool buyMode, params bool[] sold)
    {
        var scene = MySceneManager.getCurrent();
        // The game objects are named "Item" plus the index, while each info gets the lowercase
        // "item" plus the index; game data such as gifts and buyElement refers to the lowercase
        // form, and list[i] pairs with sold[i].
        var viewer = ViewerButton("Closet", scene.transform, 0.1f, 0.1f, MainCamera(scene.transform), Host.Child("Items", scene.transform).transform,
            Enumerable.Range(0, sold.Length).Select(i => "Item" + i).ToArray());
        var list = viewer.GetComponent<ReorderableListBoxCollider>().list;
        for (int i = 0; i < sold.Length; i++)
        {
            var info = list[i].gameObject.AddComponent<ObjectViewerInfo>();
            info.index = "item" + i;
            info.buyable = sold[i];
            list[i].gameObject.AddComponent<Selected>();
        }
        // The viewer is activated only after every item has its info and Selected, and one frame
        // runs so its startup sees them.
        viewer.buyMode = buyMode;
        viewer.gameObject.SetActive(true);
        Engine.Frame();
        return viewer;
    }

    /// <summary>A finger along the path, lifted at its end; then wait seconds.</summary>
    static void Touch(float wait, params Vector2[] path)
    {
        for (int i = 0; i < path.Length; i++)
        {
            // The first point begins the touch, the last ends it and any between move it, so two
            // equal points make a tap; a one-point path would begin but never end.
            Engine.SetTouches(new Touch(0, path[i], i == 0 ? TouchPhase.Began : i == path.Length - 1 ? TouchPhase.Ended : TouchPhase.Moved));
            Engine.Frame();
        }
        // Touches are cleared so no finger stays down afterwards; a wait of 0 lets a test act
        // while an animation is still running.
        Engine.SetTouches();
        Engine.Run(wait);
    }

    static ObjectViewerInfo Info(ObjectViewer v, int i) { return v.objectsToExpand.list[i].GetComponent<ObjectViewerInfo>(); }

    [Fact]
    public void TouchesOpenSwipeAndCloseTheViewer()
    {
        StartGame();
        var viewer = Viewer(false, false, false, false);
        // The central item is set before opening, and the asserts check that opening keeps it and
        // points currentInfo at that item's info.
        viewer.centralObject = 1;
        Touch(0.3f, corner, corner);
        Assert.True(viewer.expanded);
        Assert.Equal(1, viewer.centralObject);
        Assert.Same(Info(viewer, 1), viewer.currentInfo);

        // A 300-pixel rightward drag moves the central item from 1 to 2, and the leftward drag
        // after it moves it back to 1.
        Touch(0.3f, center, center + new Vector2(150, 0), center + new Vector2(300, 0));
        Assert.Equal(2, viewer.centralObject);
        Assert.Same(Info(viewer, 2), viewer.currentInfo);
        Touch(0.3f, center, center - new Vector2(300, 0));
        Assert.Equal(1, viewer.centralObject);

        // A tap on the centre closes the viewer and sends objectSelected to the central item
        // exactly once.
        Touch(0.3f, center, center);
        Assert.False(viewer.expanded);
        Assert.Equal(1, viewer.objectsToExpand.list[1].GetComponent<Selected>().count);
        // A back request made after the viewer has already closed leaves goneBack false.
        BackStack.getBackStack().goBack(viewer);
        Assert.False(viewer.goneBack);
    }

    [Fact]
    public void StoreShowsOnlySoldItemsThatAreNoGifts()
    {
        StartGame();
        var objects = (ObjectsData)MySceneManager.getCurrent().data["objects"].data;
        // item3 is made a gift, so in buy mode it is hidden even though its flag marks it as sold;
        // of the five items only 1 and 4 are shown.
        objects.gifts.Add("item3");
        var viewer = Viewer(true, false, true, false, true, true);
        viewer.coinPriceAction = Host.Child("Buy", viewer.transform).AddComponent<BuyAction>();
        var label = viewer.coinPriceSyncronizer = viewer.coinPriceAction.gameObject.AddComponent<SyncronizeOverText>();
        Info(viewer, 1).changeCoins = Info(viewer, 4).changeCoins = true;
        // Item 4 changes coins but not with coins, so the label reads "Buy"; item 1 keeps the
        // default and reads "Buy with coins" once it is central.
        Info(viewer, 4).withCoins = false;
        Touch(0.3f, corner, corner);
        Assert.Equal(4, viewer.centralObject);
        Assert.Equal("Buy", label.GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(new[] { 1, 4 }, Enumerable.Range(0, 5).Where(i => viewer.isObjectShowed(i)));
        // Starting from item 4, the swipe lands on item 1, the only other shown item.
        Touch(0.3f, center, center + new Vector2(300, 0));
        Assert.Equal(1, viewer.centralObject);
        Assert.Equal("Buy with coins", label.GetComponent<TMPro.TMP_Text>().text);

        // Outside buy mode the non-buyable items 0 and 2, the gift item3 and item4 (now bought)
        // are shown, while the unbought buyable item 1 is not.
        viewer.buyMode = false;
        objects.buyElement("item4", false, null, false);
        Assert.Equal(new[] { 0, 2, 3, 4 }, Enumerable.Range(0, 5).Where(i => viewer.isObjectShowed(i)));
    }

    [Fact]
    public void BackClosesWithoutSelectingButNotWhileSwiping()
    {
        StartGame();
        var viewer = Viewer(false, false, false);
        int retracted = 0;
        viewer.executeOnRetract.AddListener(() => retracted++);
        Touch(0.3f, corner, corner);
        // The drag runs with no wait, so the first back press arrives mid-swipe; it is ignored and
        // the swipe still settles on item 1.
        Touch(0, center, center + new Vector2(300, 0));
        BackStack.getBackStack().goBack();
        Engine.Run(0.3f);
        Assert.True(viewer.expanded);
        Assert.Equal(1, viewer.centralObject);

        // The second back press closes the viewer without sending objectSelected, sets goneBack
        // and fires executeOnRetract exactly once.
        BackStack.getBackStack().goBack();
        Engine.Run(0.3f);
        Assert.False(viewer.expanded);
        Assert.True(viewer.goneBack);
        Assert.Equal(0, viewer.objectsToExpand.list[1].GetComponent<Selected>().count);
        Assert.Equal(1, retracted);
    }

    [Fact]
    public void FailedConditionShowsTheBoxInstead()
    {
        StartGame();
        var viewer = Viewer(false, false);
        viewer.startingTime = viewer.endingTime = 100000;
        Touch(0.3f, corner, corner);
        // Before any box test is set, a tap leaves exactly one Box.Plain in the scene.
        Assert.Single(Object.FindObjectsOfType<Box.Plain>());
        viewer.boxTests = new MonoBehaviour[] { viewer.gameObject.AddComponent<Refuse>() };
        viewer.box = Host.Child("Box", viewer.transform.parent).AddComponent<TextBoxShower>();
        viewer.box.gameObject.SetActive(false);
        // With a refusing box test, the tap leaves the viewer closed and activates the text box
        // instead.
        Touch(0.3f, corner, corner);
        Assert.False(viewer.expanded);
        Assert.True(viewer.box.gameObject.activeSelf);
    }

    [Fact]
    public void PermanentInputsStayOnWhileOpenAndAllComeBackAfter()
    {
        StartGame();
        var viewer = Viewer(false, false, false);
        var scene = viewer.transform.parent;
        // The InputStack on the scene is what switches the other inputs off while the viewer is
        // open; only the permanent inputs keep working.
        scene.gameObject.AddComponent<InputStack>();
        var back = ScreenButton("Back", scene, 0.9f, 0.1f, 80).GetComponent<InputObject>();
        back.autoIncludeBack = true;
        var other = ScreenButton("Other", scene, 0.9f, 0.9f, 80);
        var click = other.AddComponent<ButtonInput>();
        back.gameObject.SetActive(true);
        other.SetActive(true);
        var own = viewer.GetComponent<InputObject>();
        viewer.permanentInputs = new[] { own, back };
        Touch(0.3f, corner, corner);
        Assert.True(viewer.expanded && own.enabled && back.enabled);
        Assert.False(other.GetComponent<InputObject>().enabled);

        Touch(0.3f, center, center);
        Assert.False(viewer.expanded);
        // The point is nine tenths of each screen dimension, where Other sits; the click proves
        // the disabled input came back after closing.
        Touch(0, new Vector2(1152, 648), new Vector2(1152, 648));
        Assert.True(click.clicked);
    }

    [Fact]
    public void InfoTreeComputesFromTheItem()
    {
        StartGame();
        var objects = (ObjectsData)MySceneManager.getCurrent().data["objects"].data;
        // Builds if (owned + buyQuantity <= max or not bool-value) then owned + buyQuantity else a
        // named parameter, with max 6 and buyQuantity 3.
        var g = new GameObject("formula");
        var info = g.AddComponent<ObjectViewerInfo>();
        info.index = "diaper";
        info.buyable = info.consumable = true;
        info.buyQuantity = 3;
        info.maximumObjects = 6;
        InfoValue owned = Standard(g, InfoStandardValue.Value.Owned), max = Standard(g, InfoStandardValue.Value.Max);
        var sum = g.AddComponent<InfoOperation>();
        sum.value1 = owned;
        sum.value2 = Standard(g, InfoStandardValue.Value.BuyQuantity);
        var fits = g.AddComponent<InfoBoolIntOperation>();
        fits.value1 = sum;
        fits.operation = InfoBoolIntOperation.Operation.LesserOrEqualThan;
        fits.value2 = max;
        var notConsumable = g.AddComponent<InfoBoolUnaryOperation>();
        notConsumable.value = g.AddComponent<InfoStandardBoolValue>();
        var either = g.AddComponent<InfoBoolOperation>();
        either.value1 = fits;
        either.operation = InfoBoolOperation.Operation.Or;
        either.value2 = notConsumable;
        var formula = g.AddComponent<InfoIfOperation>();
        formula.condition = either;
        formula.trueCase = sum;
        formula.falseCase = g.AddComponent<InfoNamedParameterValue>();

        // Owned becomes 2, and 2 + 3 = 5 fits under 6, so the true case gives 5.
        objects.buyElement("diaper", false, null, true, 2);
        Assert.Equal(5, formula.computeValue(info));
        // Owned becomes 4 and 4 + 3 = 7 exceeds 6; the item is consumable, so the condition fails
        // and the named parameter gives -1.
        objects.buyElement("diaper", false, null, true, 2);
        Assert.Equal(-1, formula.computeValue(info));
        // The bool value in its default setting tracks consumable, so turning it off makes the
        // condition true and the sum, 7, comes back.
        info.consumable = false;
        Assert.Equal(7, formula.computeValue(info));
    }

    static InfoValue Standard(GameObject g, InfoStandardValue.Value type)
    {
        var v = g.AddComponent<InfoStandardValue>();
        v.valueType = type;
        return v;
    }

    [Fact]
    public void BoughtItemGoesInTheFreeSlotAndItsOwnerSavesIt()
    {
        StartGame();
        var scene = MySceneManager.getCurrent();
        var collection = Host.Child("Toys", scene.transform).AddComponent<ObjectCollection>();
        collection.cathegory = ObjectViewerInfo.Cathegory.Toy;
        var info = Host.Child("Duck", collection.transform).AddComponent<ObjectViewerInfo>();
        info.index = "duck";
        info.cathegory = ObjectViewerInfo.Cathegory.Toy;
        info.gameObject.AddComponent<ConnectedPrefab>().prefab = Engine.Prefab("DuckModel");
        var slots = Enumerable.Range(0, 2).Select(i => Host.Child("Slot" + i, scene.transform)).ToArray();
        foreach (var s in slots)
        {
            s.AddComponent<SlotPositioning>();
            var o = s.AddComponent<ObjectOwner>();
            o.index = s.name;
            o.cathegory = ObjectViewerInfo.Cathegory.Toy;
            o.collection = collection;
        }
        var first = slots[0].GetComponent<ObjectOwner>();
        // Slot0 already owns a ball, so the duck must go to Slot1.
        first.owned = Host.Child("Ball", scene.transform).AddComponent<ObjectViewerInfo>();

        info.tryInsert();
        var owner = slots[1].GetComponent<ObjectOwner>();
        Assert.Same(info, owner.owned);
        // Inserting instantiates the connected prefab as the slot's only child and counts one
        // selected duck.
        Assert.Equal(1, slots[1].transform.childCount);
        Assert.Equal(1, info.selectedObjects);
        var saved = new Dictionary<string, string>();
        owner.save(ref saved);

        // Clearing the owner first shows that load, not the earlier insert, restores the duck;
        // Slot0 loading the same dictionary does not get the duck.
        owner.owned = null;
        first.load(saved);
        Assert.NotSame(info, first.owned);
        owner.load(saved);
        Assert.Same(info, owner.owned);
    }
}
