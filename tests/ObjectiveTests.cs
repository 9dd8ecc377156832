/*
 * Tests objectives held by an ObjectiveManager. The tests check the order of book page rows by
 * state, a new day resetting counters, picking dynamic objectives and scheduling the illness, and
 * a data threshold firing on enable. They also check that closing the diaper viewer on the clean
 * diaper, or curing an illness, completes the objective. Room lets the caller add objectives
 * before the scene is activated, so the manager sees them all when it starts. Saved loads a fresh
 * copy of the "objectives" data so asserts see what the game stored, not the manager's copy.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ObjectiveTests : GameTest
{
    /// <summary>An active room scene whose ObjectiveManager holds the objectives build adds.</summary>
    static ObjectiveManager Room(Action<ObjectiveManager> build, int dynamicCount = 1)
    {
        var scene = Host.SceneRoot(Host.RoomScene);
        var manager = C("Objectives", scene.transform).AddComponent<ObjectiveManager>();
        manager.numberOfDynamicObjectives = dynamicCount;
        scene.objectiveManager = manager;
        build(manager);
        scene.gameObject.SetActive(true);
        Engine.Frame();
        return manager;
    }

    static GameObject C(string name, Transform parent) { return Host.Child(name, parent); }

    /// <summary>
    /// The defaults give a window covering the whole day; a window from 24 to 24 has not begun yet,
    /// and one from 0 to 0 has already passed.
    /// </summary>
    static T Add<T>(ObjectiveManager m, string name, float from = 0, float to = 24, bool dynamic = false) where T : Objective
    {
        var o = C(name, m.transform).AddComponent<T>();
        o.objectiveName = name;
        o.startingHour = from;
        o.endingHour = to;
        o.dynamic = dynamic;
        return o;
    }

    static ObjectiveManager.ObjectiveData Saved()
    {
        var d = new ObjectiveManager.ObjectiveData { dataName = "objectives" };
        d.load();
        return d;
    }

    [Fact]
    public void BookPageOrdersRowsActiveNotActiveCompletedFailed()
    {
        var m = Room(r =>
        {
            Add<ObjectiveDiaper>(r, "diaper");
            Add<Objective>(r, "evening", 24, 24);
            Add<Objective>(r, "talk");
            // morning is tried after its window ended, so it lands in Failed, not Completed;
            // evening has not started, so it is not active.
            Add<Objective>(r, "morning", 0, 0);
            Add<Objective>(r, "songs", dynamic: true);
            Add<Objective>(r, "bath", dynamic: true);
        });
        m.objectives["talk"].tryDone();
        m.objectives["morning"].tryDone();
        // With one dynamic slot exactly one of songs or bath is picked; the test accepts either
        // and expects the other under NotActive.
        string picked = m.dynamicObjectives[0].objectiveName, other = picked == "songs" ? "bath" : "songs";

        var page = C("Book", m.transform.parent);
        page.SetActive(false);
        page.AddComponent<RectTransform>();
        var book = page.AddComponent<BookObjectiveManager>();
        // Rows are made in a scrambled order, with "" standing for dynamic slot 0; the asserted
        // order shows the page moves each row after its state's header when it is shown.
        foreach (var n in new[] { "morning", "talk", other, "", "evening", "diaper" })
        {
            var row = C(n.Length == 0 ? "dynamic0" : n, page.transform);
            row.AddComponent<Animator>();
            row.AddComponent<BookObjective>().objectiveName = n;
        }
        book.failedRow = C("Failed", page.transform).transform;
        book.completedRow = C("Completed", page.transform).transform;
        book.notActiveRow = C("NotActive", page.transform).transform;
        book.activeRow = C("Active", page.transform).transform;
        page.SetActive(true);

        Assert.Equal(new[] { "Active", "dynamic0", "diaper", "NotActive", other, "evening", "Completed", "talk", "Failed", "morning" },
            page.transform.Cast<Transform>().Select(t => t.name));
        // Completed and Failed are Animator bools set on each row.
        Func<string, string, bool> flag = (row, p) => page.transform.Find(row).GetComponent<Animator>().GetBool(p);
        Assert.True(flag("talk", "Completed") && flag("morning", "Failed") && Saved().values["talk.done"] == 1);
        Assert.False(flag("diaper", "Completed") || flag("diaper", "Failed") || flag("morning", "Completed"));
        Assert.Equal(new[] { picked }, Saved().dynamicObjectives);
    }

    [Fact]
    public void NewDayClearsTheDayPicksDynamicAndSetsTheIllness()
    {
        // Data saved for yesterday, with counters, an unknown dynamic objective "gone" and a
        // disease, must all be cleared when the room starts today.
        var y = new ObjectiveManager.ObjectiveData { dataName = "objectives", day = DateTime.Today.AddDays(-1), illnessDay = DateTime.Today.AddDays(-1), currentDisease = 2 };
        y.values["crawl.times"] = y.values["crawl.done"] = 1;
        y.dynamicObjectives.Add("gone");
        y.save();

        var m = Room(r =>
        {
            Add<ObjectiveCrawling>(r, "crawl").numberOfRunsToCompleteObjective = 2;
            Add<IllnessObjective>(r, "illness");
            Add<Objective>(r, "walk", dynamic: true);
        }, 2);
        var crawl = (ObjectiveCrawling)m.objectives["crawl"];
        var illness = (IllnessObjective)m.objectives["illness"];
        Assert.False(crawl.done || crawl.timesInTheDay != 0);
        // Two dynamic slots are asked for, but walk is the only dynamic objective, so only it is
        // picked and "gone" is dropped.
        Assert.Equal(new[] { "walk" }, m.currentDynamicObjectives.Select(o => o.objectiveName));
        Assert.InRange(illness.daysToIllness, 3, 7);
        Assert.True(illness.inactive() && !illness.current && !illness.failed && illness.currentDisease == -1);

        crawl.tryDone();
        // crawl needs two runs: after one it is current but not completed, and the third try does
        // not raise timesInTheDay above 2.
        Assert.True(crawl.IsNotCompleted() && crawl.current);
        crawl.tryDone();
        crawl.tryDone();
        Assert.True(crawl.done && !crawl.IsNotCompleted());
        var saved = Saved();
        Assert.Equal(new[] { 2, 2 }, new[] { crawl.timesInTheDay, saved.values["crawl.times"] });
        Assert.Equal(DateTime.Today, saved.day);
        // The saved illness day lies daysToIllness days after today.
        Assert.Equal(illness.daysToIllness, (saved.illnessDay - DateTime.Today).Days);
    }

    [Fact]
    public void ThresholdFiresTrueAboveAndFalseBelowOnSavedData()
    {
        // parentPoints is saved before the scene starts, so the threshold reads 20 > 10 when it is
        // first enabled.
        new BabyStatusData { dataName = "babyStatus", parentPoints = 20 }.save();
        var scene = Host.SceneRoot(Host.RoomScene);
        var g = C("Threshold", scene.transform);
        g.SetActive(false);
        var t = g.AddComponent<ActionWhenDataOnThreshold>();
        t.dataField = "babyStatus";
        t.dataName = "parentPoints";
        t.value = 10;
        var got = new System.Collections.Generic.List<bool>();
        t.response.AddListener(got.Add);
        scene.gameObject.SetActive(true);
        g.SetActive(true);

        ((BabyStatusData)scene.data["babyStatus"].data).parentPoints = 5;
        // Re-enabling evaluates again and sees 5 below 10; exactly two calls, true then false,
        // show it fires once per enable.
        g.SetActive(false);
        g.SetActive(true);
        Assert.Equal(new[] { true, false }, got);
    }

    static void Touch(Vector2 from, Vector2 to)
    {
        Engine.SetTouches(new Touch(0, from, TouchPhase.Began));
        Engine.Frame();
        Engine.SetTouches(new Touch(0, to, TouchPhase.Ended));
        Engine.Frame();
        Engine.SetTouches();
        Engine.Run(0.3f);
    }

    [Fact]
    public void ClosingTheDiaperScreenOnTheCleanDiaperMarksTheObjectiveDone()
    {
        StartGame();
        var scene = MySceneManager.getCurrent().transform;
        var m = C("Objectives", scene).AddComponent<ObjectiveManager>();
        var diaper = Add<ObjectiveDiaper>(m, "diaper");
        // The items are named "dirty" and "clean", and each info takes its item's name as index.
        var viewer = ViewerButton("Diapers", m.transform, 0.1f, 0.1f, MainCamera(scene), scene, "dirty", "clean");
        foreach (var item in viewer.GetComponent<ReorderableListBoxCollider>().list)
            item.gameObject.AddComponent<ObjectViewerInfo>().index = item.name;
        var g = viewer.gameObject;
        var input = g.GetComponent<ObjectViewerInput>();
        var config = g.AddComponent<DiaperConfigurator>();
        // The configurator starts disabled and is listed in viewer.enable, so opening the viewer
        // turns it on and swiping is enabled.
        config.enabled = false;
        config.objectives = new[] { diaper };
        viewer.enable = new MonoBehaviour[] { config };
        g.SetActive(true);
        Vector2 corner = new Vector2(128, 72), center = new Vector2(640, 360);

        Touch(corner, corner);
        Assert.True(viewer.expanded && input.swipeEnabled && viewer.centralObject == 0);
        // Closing on the dirty diaper, item 0, leaves the objective undone.
        Touch(center, center);
        Assert.False(viewer.expanded || diaper.done);

        Touch(corner, corner);
        Touch(center, center - new Vector2(300, 0));
        Assert.Equal(1, viewer.centralObject);
        Touch(center, center);
        // Closing on the clean diaper completes it, not in time, and saves diaper.done as 1.
        Assert.True(diaper.done && !diaper.inTime && Saved().values["diaper.done"] == 1);
        Touch(corner, corner);
        // Once the objective is done, reopening keeps the viewer on the clean diaper with swiping
        // and the other items off.
        Assert.False(input.swipeEnabled || viewer.showOtherObjects || viewer.centralObject != 1);
    }

    [Fact]
    public void CureReachingOneCompletesTheIllnessAndClearsTheDisease()
    {
        // Saved for today with curingDisease 1, so the room starts with the baby ill and the
        // Animator "disease" at 1.
        new ObjectiveManager.ObjectiveData { dataName = "objectives", day = DateTime.Today, illnessDay = DateTime.Today, curingDisease = 1 }.save();
        IllnessButton button = null;
        var m = Room(r =>
        {
            var scene = r.transform.parent;
            C("Baby", scene).AddComponent<CharacterBase>().gameObject.AddComponent<Animator>();
            button = C("IllnessButton", scene).AddComponent<IllnessButton>();
            button.objective = Add<IllnessObjective>(r, "illness");
            button.viewer = ViewerButton("Cures", scene, 0.1f, 0.9f, MainCamera(scene), scene, "cure0", "cure1");
            var list = button.viewer.GetComponent<ReorderableListBoxCollider>().list;
            for (int d = 0; d < 2; d++)
                list[d].gameObject.AddComponent<IllnessObject>().disease = d;
            button.viewer.gameObject.SetActive(true);
            button.normalButton = C("Normal", scene).AddComponent<MyButton>();
            button.illnessButton = C("Ill", scene).AddComponent<MyButton>();
            var p = C("Progress", scene);
            p.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            button.progressiveTexture = p.AddComponent<ProgressiveTexture>();
            button.guiInfo = scene.gameObject.AddComponent<GUIInfo>();
            button.gameObject.AddComponent<DropArea>();
            // The button's drop rect contains (600, 350), and the Give rect contains (50, 50), so
            // the drags below carry a cure from Give onto the button.
            button.gameObject.AddComponent<DropAreaRect>().rect = new Rect(500, 300, 200, 100);
            var give = C("Give", scene);
            give.AddComponent<InputObject>();
            give.AddComponent<DropAreaRect>().rect = new Rect(0, 0, 100, 100);
            give.AddComponent<ButtonDragInput>();
            give.AddComponent<InputHighlighterButton>().properties = new[] { InputHighlighterButton.DraggingType.Illness };
        });
        var baby = Object.FindObjectOfType<CharacterBase>();
        Func<bool> ill = () => button.illnessButton.gameObject.activeSelf && !button.normalButton.gameObject.activeSelf;
        Assert.True(ill() && baby.state.illness && baby.GetComponent<Animator>().GetInteger("disease") == 1);

        Vector2 cures = new Vector2(128, 648), center = new Vector2(640, 360);
        // The cures viewer sits at 0.1, 0.9, hence (128, 648); closing at once selects cure0,
        // disease 0.
        Touch(cures, cures);
        Touch(center, center);
        Touch(new Vector2(50, 50), new Vector2(600, 350));
        m.data.cureStart = DateTime.Now.AddHours(-2);
        Engine.Frame();
        // With cure0 given, even two hours of elapsed cure time leave the progress at 0.
        Assert.Equal(0f, button.progressiveTexture.factor);
        Touch(cures, cures);
        Touch(center, center - new Vector2(300, 0));
        Touch(center, center);
        // After cure1 is chosen, its item is inactive.
        Assert.False(button.viewer.objectsToExpand.list[1].gameObject.activeSelf);
        Touch(new Vector2(50, 50), new Vector2(600, 350));
        m.data.cureStart = DateTime.Now.AddMinutes(-30);
        Engine.Frame();
        // Thirty minutes give a factor of about 0.5, so the cure spans one hour.
        Assert.InRange(button.progressiveTexture.factor, 0.49f, 0.51f);

        // An hour elapsed completes the illness: the ill button is hidden, the baby is no longer
        // ill and its disease value is -1.
        m.data.cureStart = DateTime.Now.AddHours(-1);
        Engine.Run(0.05f);
        Assert.True(button.objective.done && !ill() && !baby.state.illness && baby.GetComponent<Animator>().GetInteger("disease") == -1);
        Assert.Equal(new[] { 1, 1 }, new[] { Saved().values["illness.done"], Saved().currentDisease });
    }
}
