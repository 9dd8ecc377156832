/*
 * Tests the uGUI menu parts under a bare Canvas by calling their handlers directly with
 * PointerEventData, as the event system would. The shared log records panel and manager events in
 * the order they fire. Tests can then check both the resulting state (the Animator's PanelShown
 * flag, CanvasGroup interactable and blocksRaycasts, image sprites) and the order of events.
 * Components are often added while their object is inactive, so they wake with their children
 * already in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The uGUI menu parts, driven through their handlers and public methods as the event system and UnityEvents call them.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test starts with an empty
    /// log.
    /// </summary>
    readonly List<string> log = new List<string>();

    static RectTransform Ui(string name, Transform parent, float width = 100, float height = 100)
    {
        var rt = Host.Child(name, parent).AddComponent<RectTransform>();
        // The size in pixels, 100 by 100 by default; the Bar and grid tests depend on these sizes.
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    static Transform Canvas() { return new GameObject("Canvas").AddComponent<Canvas>().transform; }

    /// <summary>
    /// Only the vertical delta matters for Bar drags. As the test below reads it, a positive dy
    /// drags upward.
    /// </summary>
    static PointerEventData Pointer(float dy = 0) { return new PointerEventData(null) { delta = new Vector2(0, dy) }; }

    /// <summary>A panel with its own Animator, logging its OnOpenPanel events.</summary>
    CanvasGroup Panel(string name, Transform parent)
    {
        var g = Ui(name, parent).gameObject;
        g.AddComponent<Animator>();
        var events = g.AddComponent<OnOpenPanel>();
        events.onOpenPanel.AddListener(() => log.Add(name + " open"));
        events.onClosePanel.AddListener(() => log.Add(name + " close"));
        return g.AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// A panel counts as shown when its Animator's PanelShown bool is true.
    /// </summary>
    static bool Shown(Component c) { return c.GetComponent<Animator>().GetBool("PanelShown"); }

    [Fact]
    public void PanelManagerOpensOnePanelAtATime()
    {
        var menu = Ui("Menu", Canvas()).gameObject.AddComponent<PanelManager>();
        menu.basicGroup = Ui("Buttons", menu.transform).gameObject.AddComponent<CanvasGroup>();
        var a = Panel("A", menu.transform);
        var b = Panel("B", menu.transform);
        menu.onOpening.AddListener(() => log.Add("opening"));
        menu.onClosing.AddListener(() => log.Add("closing"));
        Engine.Frame();

        // Opening A shows both the menu and A, and moves interaction from the basic button group
        // to A. Opening B then hides A and also takes away its raycasts.
        menu.Open(a);
        Assert.True(Shown(menu) && Shown(a) && a.interactable);
        Assert.False(menu.basicGroup.interactable);
        menu.Open(b);
        Assert.True(Shown(b) && b.interactable);
        Assert.False(Shown(a) || a.interactable || a.blocksRaycasts);
        // Closing hides the menu and the open panel, and gives the basic group back both
        // interaction and raycasts.
        menu.Close();
        Assert.False(Shown(menu) || Shown(b) || b.interactable);
        Assert.True(menu.basicGroup.interactable && menu.basicGroup.blocksRaycasts);
        // Each panel is first sent a closing message, then its own.
        Assert.Equal(new[] { "A close", "A open", "opening", "B close", "A close", "A close", "closing", "B open", "opening", "B close", "B close", "closing" }, log);
    }

    [Fact]
    public void NestedPanelsStepSkippingInactiveOnesAndBackOut()
    {
        var menu = Ui("Menu", Canvas()).gameObject.AddComponent<PanelManager>();
        var settings = Panel("Settings", menu.transform);
        var pages = Ui("Pages", settings.transform).gameObject.AddComponent<PanelManager>();
        pages.stackedPanels = new[] { Panel("P1", pages.transform), Panel("P2", pages.transform), Panel("P3", pages.transform) };
        // With P2 inactive, Next goes from P1 straight to P3 and stays on P3 at the end. Two
        // Previous calls return to P1, and a further Previous closes the whole chain without any
        // open event.
        pages.stackedPanels[1].gameObject.SetActive(false);
        Ui("Tools", settings.transform).gameObject.AddComponent<PanelManager>();
        Engine.Frame();

        // Opening Settings also shows the first page of its nested manager.
        menu.Open(settings);
        Assert.True(Shown(pages.stackedPanels[0]));
        pages.Next();
        Assert.True(Shown(pages.stackedPanels[2]));
        Assert.False(Shown(pages.stackedPanels[0]));
        pages.Next();
        Assert.True(Shown(pages.stackedPanels[2]));
        pages.Previous();
        pages.Previous();
        Assert.True(Shown(pages.stackedPanels[0]));
        log.Clear();
        pages.Previous();
        Assert.False(Shown(menu) || Shown(settings) || Shown(pages.stackedPanels[0]));
        Assert.DoesNotContain(log, e => e.EndsWith("open"));
    }

    [Fact]
    public void BarDraggedSnapsToTheNearerEnd()
    {
        var bar = Ui("Bar", Canvas(), 400, 100).gameObject;
        // The Bar is added while the object is inactive, so it wakes with both items already
        // children.
        bar.SetActive(false);
        var items = new[] { Ui("Item0", bar.transform), Ui("Item1", bar.transform) };
        var b = bar.AddComponent<Bar>();
        bar.SetActive(true);
        Engine.Frame();
        // Each item is 100 high and stacked downward from the top, so item i sits at -(50 + 100
        // i): -50 and -150.
        Assert.Equal(new[] { -50f, -150f }, items.Select(i => i.anchoredPosition.y));

        // Up by 70 px of its 100: below half, so it closes and the items sit above its top.
        b.OnBeginDrag(Pointer());
        b.OnDrag(Pointer(30));
        b.OnDrag(Pointer(40));
        // A drag of 30 plus 40 is 70 of the bar's 100 px, which leaves the expansion at 1 - 0.7 =
        // 0.3.
        Assert.Equal(0.3f, b.Expansion, 3);
        b.OnEndDrag(Pointer());
        Engine.Run(0.5f);
        Assert.Equal(0, b.Expansion);
        Assert.Equal(new[] { 55f, 55f }, items.Select(i => i.anchoredPosition.y));

        // Down by 60 px in a frame: past half, so it opens at the flick's speed, not minimumSpeed (0.1 a second).
        b.OnBeginDrag(Pointer());
        b.OnDrag(Pointer(-60));
        b.OnEndDrag(Pointer());
        // From 0, the 60 px flick is 0.6 of the bar, which is past half, and 0.1 s is enough for
        // it to finish opening to 1.
        Engine.Run(0.1f);
        Assert.Equal(1, b.Expansion);
        // Fully open, the second item is back at its laid-out position of -150.
        Assert.Equal(-150f, items[1].anchoredPosition.y, 3);
    }

    [Fact]
    public void GridCellsKeepTheirAspectRatio()
    {
        var canvas = Canvas();
        var columns = Ui("Columns", canvas, 400, 100).gameObject.AddComponent<LayoutGroupWithConstantAspectRatio>();
        columns.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        columns.constraintCount = 4;
        columns.aspectRatio = 2;
        var rows = Ui("Rows", canvas, 100, 400).gameObject.AddComponent<LayoutGroupWithConstantAspectRatio>();
        rows.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        rows.constraintCount = 4;
        rows.aspectRatio = 2;
        Engine.Frame();
        // Width over height is 2. Columns: 400 / 4 = 100 wide, so 50 high. Rows: 400 / 4 = 100
        // high, so 200 wide.
        Assert.Equal(new Vector2(100, 50), columns.cellSize);
        Assert.Equal(new Vector2(200, 100), rows.cellSize);
    }

    [Fact]
    public void MultipleChoiceKeepsOneElementChosen()
    {
        var choices = Ui("Choices", Canvas()).gameObject;
        // Each element's disabled child Image is its highlight, and the selector is added only
        // after all three elements exist.
        choices.SetActive(false);
        var elements = new MultipleChoiceSingleElement[3];
        for (int i = 0; i < 3; i++)
        {
            elements[i] = Ui("Choice" + i, choices.transform).gameObject.AddComponent<MultipleChoiceSingleElement>();
            elements[i].value = i;
            Ui("Selection", elements[i].transform).gameObject.AddComponent<Image>().enabled = false;
        }
        // selectAtAwake 1 highlights the element with value 1 as soon as the object activates.
        choices.AddComponent<MultipleChoiceSelector>().selectAtAwake = 1;
        choices.SetActive(true);
        var highlights = elements.Select(e => e.GetComponentInChildren<Image>()).ToArray();
        Assert.Equal(new[] { false, true, false }, highlights.Select(h => h.enabled));

        elements[2].OnPointerClick(Pointer());
        Assert.Equal(new[] { false, false, true }, highlights.Select(h => h.enabled));
        Assert.True(elements[2].Selected && !elements[1].Selected);
        // Clicking the chosen element again keeps it chosen, and clicking element 0 then moves the
        // single highlight to it.
        elements[2].OnPointerClick(Pointer());
        elements[0].OnPointerClick(Pointer());
        Assert.Equal(new[] { true, false, false }, highlights.Select(h => h.enabled));
    }

    [Fact]
    public void PressFiresOnlyWhileInsideAndHeld()
    {
        var press = Ui("Press", Canvas()).gameObject.AddComponent<PressGestures>();
        press.onPressed.AddListener(() => log.Add("pressed"));
        press.onUnpressed.AddListener(() => log.Add("unpressed"));
        // Down and up with no enter first log nothing. After an enter, down logs pressed, and
        // leaving before up logs unpressed; the later up adds nothing more.
        press.OnPointerDown(Pointer());
        press.OnPointerUp(Pointer());
        Assert.Empty(log);
        press.OnPointerEnter(Pointer());
        press.OnPointerDown(Pointer());
        press.OnPointerExit(Pointer());
        press.OnPointerUp(Pointer());
        Assert.Equal(new[] { "pressed", "unpressed" }, log);
    }

    [Fact]
    public void RowBackgroundsCycleAlsoOnRowsAddedLater()
    {
        var list = Ui("List", Canvas()).gameObject;
        list.SetActive(false);
        for (int i = 0; i < 3; i++) Ui("Row" + i, list.transform).gameObject.AddComponent<Image>();
        var rows = list.AddComponent<BackgroundRowList>();
        rows.lines = new[] { new Sprite(), new Sprite() };
        list.SetActive(true);
        // A row cloned after activation still takes its place in the cycle, so four rows alternate
        // l0, l1, l0, l1.
        Object.Instantiate(list.transform.GetChild(0).gameObject, list.transform);
        var l = rows.lines;
        Assert.Equal(new[] { l[0], l[1], l[0], l[1] }, list.GetComponentsInChildren<Image>().Select(i => i.overrideSprite));
        rows.SetElementToChange(0);
        rows.ChangeElement(l[1]);
        Assert.All(list.GetComponentsInChildren<Image>(), i => Assert.Same(l[1], i.overrideSprite));
    }

    [Fact]
    public void ImageShowsTheSavedSex()
    {
        // baby.male saved as 0 before the game starts makes the icon take femaleSprite.
        PlayerPrefs.SetInt("baby.male", 0);
        StartGame();
        var icon = Ui("Icon", MySceneManager.getCurrent().transform).gameObject.AddComponent<UIImageSex>();
        icon.maleSprite = new Sprite();
        icon.femaleSprite = new Sprite();
        Engine.Frame();
        Assert.Same(icon.femaleSprite, icon.GetComponent<Image>().sprite);
    }
}
