using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ObjectiveTests : GameTest
{
    /// <summary>An active room scene whose ObjectiveManager holds the objectives that build adds.</summary>
    static ObjectiveManager Room(Action<ObjectiveManager> build = null, int dynamicCount = 1)
    {
        var scene = Game.SceneRoot(Game.RoomScene);
        var manager = Game.Child("Objectives", scene.transform).AddComponent<ObjectiveManager>();
        manager.numberOfDynamicObjectives = dynamicCount;
        scene.objectiveManager = manager;
        if (build != null) build(manager);
        scene.gameObject.SetActive(true);
        Engine.Frame();
        return manager;
    }

    static T Add<T>(ObjectiveManager m, string name, float from = 0, float to = 24, bool dynamic = false) where T : Objective
    {
        var o = Game.Child(name, m.transform).AddComponent<T>();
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
            Add<Objective>(r, "morning", 0, 0);
            Add<Objective>(r, "songs", dynamic: true);
            Add<Objective>(r, "bath", dynamic: true);
        });
        m.objectives["talk"].tryDone();
        m.objectives["morning"].tryDone();
        string picked = m.dynamicObjectives[0].objectiveName;
        string other = picked == "songs" ? "bath" : "songs";

        var page = Game.Child("Book", m.transform.parent);
        page.SetActive(false);
        page.AddComponent<RectTransform>();
        var book = page.AddComponent<BookObjectiveManager>();
        foreach (var n in new[] { "morning", "talk", other, "", "evening", "diaper" })
        {
            var row = Game.Child(n.Length == 0 ? "dynamic0" : n, page.transform);
            row.AddComponent<Animator>();
            row.AddComponent<BookObjective>().objectiveName = n;
        }
        book.failedRow = Game.Child("Failed", page.transform).transform;
        book.completedRow = Game.Child("Completed", page.transform).transform;
        book.notActiveRow = Game.Child("NotActive", page.transform).transform;
        book.activeRow = Game.Child("Active", page.transform).transform;
        page.SetActive(true);

        Assert.Equal(new[] { "Active", "dynamic0", "diaper", "NotActive", other, "evening", "Completed", "talk", "Failed", "morning" },
            page.transform.Cast<Transform>().Select(t => t.name));
        Func<string, string, bool> flag = (row, p) => page.transform.Find(row).GetComponent<Animator>().GetBool(p);
        Assert.True(flag("talk", "Completed") && flag("morning", "Failed"));
        Assert.False(flag("diaper", "Completed") || flag("diaper", "Failed") || flag("morning", "Completed"));
        Assert.Equal(1, Saved().values["talk.done"]);
        Assert.Equal(new[] { picked }, Saved().dynamicObjectives);
    }

    [Fact]
    public void NewDayClearsTheDayPicksDynamicAndSetsTheIllness()
    {
        var y = new ObjectiveManager.ObjectiveData { dataName = "objectives" };
        y.day = DateTime.Today.AddDays(-1);
        y.values["crawl.times"] = 1;
        y.values["crawl.done"] = 1;
        y.dynamicObjectives.Add("gone");
        y.illnessDay = DateTime.Today.AddDays(-1);
        y.currentDisease = 2;
        y.save();

        var m = Room(r =>
        {
            Add<ObjectiveCrawling>(r, "crawl").numberOfRunsToCompleteObjective = 2;
            Add<IllnessObjective>(r, "illness");
            Add<Objective>(r, "walk", dynamic: true);
        }, 2);
        var crawl = (ObjectiveCrawling)m.objectives["crawl"];
        var illness = (IllnessObjective)m.objectives["illness"];
        Assert.False(crawl.done);
        Assert.Equal(0, crawl.timesInTheDay);
        Assert.Equal(new[] { "walk" }, m.currentDynamicObjectives.Select(o => o.objectiveName));
        Assert.InRange(illness.daysToIllness, 3, 7);
        Assert.True(illness.inactive() && !illness.current && !illness.failed);
        Assert.Equal(-1, illness.currentDisease);

        crawl.tryDone();
        Assert.True(crawl.IsNotCompleted() && crawl.current);
        crawl.tryDone();
        crawl.tryDone();
        Assert.True(crawl.done && !crawl.IsNotCompleted());
        Assert.Equal(2, crawl.timesInTheDay);
        var saved = Saved();
        Assert.Equal(DateTime.Today, saved.day);
        Assert.Equal(2, saved.values["crawl.times"]);
        Assert.Equal(illness.daysToIllness, (saved.illnessDay - DateTime.Today).Days);
    }

    [Fact]
    public void ThresholdFiresTrueAboveAndFalseBelowOnSavedData()
    {
        var status = new BabyStatusData { dataName = "babyStatus", parentPoints = 20 };
        status.save();
        var scene = Game.SceneRoot(Game.RoomScene);
        var g = Game.Child("Threshold", scene.transform);
        g.SetActive(false);
        var t = g.AddComponent<ActionWhenDataOnThreshold>();
        t.dataField = "babyStatus";
        t.dataName = "parentPoints";
        t.value = 10;
        t.thresholdType = ActionWhenDataOnThreshold.ThresholdType.ValueLessThanData;
        var got = new System.Collections.Generic.List<bool>();
        t.response.AddListener(got.Add);
        scene.gameObject.SetActive(true);
        g.SetActive(true);

        ((BabyStatusData)scene.data["babyStatus"].data).parentPoints = 5;
        g.SetActive(false);
        g.SetActive(true);
        Assert.Equal(new[] { true, false }, got);
    }

    static void Touch(params Vector2[] path)
    {
        for (int i = 0; i < path.Length; i++)
        {
            Engine.SetTouches(new Touch(0, path[i], i == 0 ? TouchPhase.Began : i == path.Length - 1 ? TouchPhase.Ended : TouchPhase.Moved));
            Engine.Frame();
        }
        Engine.SetTouches();
        Engine.Run(0.3f);
    }

    [Fact]
    public void ClosingTheDiaperScreenOnTheCleanDiaperMarksTheObjectiveDone()
    {
        StartGame();
        var scene = MySceneManager.getCurrent();
        var m = Game.Child("Objectives", scene.transform).AddComponent<ObjectiveManager>();
        var diaper = Add<ObjectiveDiaper>(m, "diaper");
        var camera = Game.Child("Camera", scene.transform);
        camera.tag = "MainCamera";
        var g = Game.Child("Diapers", m.transform);
        g.SetActive(false);
        g.transform.position = new Vector3(0.1f, 0.1f, 0);
        g.transform.localScale = new Vector3(0, 0, 1);
        g.AddComponent<GUITexture>().pixelInset = new Rect(-40, -40, 80, 80);
        g.AddComponent<InputObject>();
        g.AddComponent<MyButton>();
        g.AddComponent<ButtonInput>();
        g.AddComponent<ObjectViewerInput>();
        var list = g.AddComponent<ReorderableListBoxCollider>();
        foreach (var n in new[] { "dirty", "clean" })
        {
            var item = Game.Child(n, scene.transform);
            item.SetActive(false);
            list.list.Add(item.AddComponent<BoxCollider>());
            item.AddComponent<ObjectViewerInfo>().index = n;
        }
        var viewer = g.AddComponent<ObjectViewer>();
        viewer.expansionCamera = camera.AddComponent<Camera>();
        viewer.expansionTime = 0.2f;
        var config = g.AddComponent<DiaperConfigurator>();
        config.enabled = false;
        config.objectives = new[] { diaper };
        viewer.enable = new MonoBehaviour[] { config };
        g.SetActive(true);
        Engine.Frame();
        Vector2 corner = new Vector2(128, 72), center = new Vector2(640, 360);

        Touch(corner, corner);
        Assert.True(viewer.expanded && g.GetComponent<ObjectViewerInput>().swipeEnabled);
        Assert.Equal(0, viewer.centralObject);
        Touch(center, center);
        Assert.False(viewer.expanded || diaper.done);

        var input = g.GetComponent<ObjectViewerInput>();
        input.enabled = true; // as its button does when it is active again
        Touch(corner, corner);
        Touch(center, center - new Vector2(300, 0));
        Assert.Equal(1, viewer.centralObject);
        Touch(center, center);
        Assert.True(diaper.done && !diaper.inTime);
        Assert.Equal(1, Saved().values["diaper.done"]);

        input.enabled = true;
        Touch(corner, corner);
        Assert.Equal(1, viewer.centralObject);
        Assert.False(input.swipeEnabled || viewer.showOtherObjects);
    }

    [Fact]
    public void ShowerPostsTheRewardOfADoneObjectiveOnce()
    {
        var prefab = Engine.Prefab("notice");
        var proxy = prefab.AddComponent<ObjectiveShowerProxy>();
        prefab.AddComponent<Animator>();
        proxy.icon = Game.Child("icon", prefab.transform).AddComponent<MeshRenderer>();
        proxy.icon.sharedMaterial = new Material((Shader)null);
        proxy.coinsElement = Game.Child("coinsElement", prefab.transform);
        proxy.coins = Game.Child("coins", proxy.coinsElement.transform).AddComponent<MeshRenderer>();
        proxy.points = Game.Child("points", prefab.transform).AddComponent<MeshRenderer>();
        proxy.coins.gameObject.AddComponent<TextMesh>();
        proxy.points.gameObject.AddComponent<TextMesh>();
        (proxy.coinsPos = Game.Child("coinsPos", prefab.transform).transform).position = new Vector3(5, 0, 0);
        proxy.pointsPos = Game.Child("pointsPos", prefab.transform).transform;
        ObjectiveShower shower = null;
        var m = Room(r =>
        {
            shower = Add<Objective>(r, "talk").gameObject.AddComponent<ObjectiveShower>();
            shower.proxyPrefab = proxy;
            shower.coins = 3;
            shower.points = 7;
        });
        m.objectives["talk"].tryDone();
        Engine.Frame();
        var shown = UnityEngine.Object.FindObjectOfType<ObjectiveShowerProxy>();
        Assert.Equal("3", shown.coins.GetComponent<TextMesh>().text);
        shown.ActionSelected();
        Assert.False(shown.GetComponent<Animator>().GetBool("End"));

        shown.animationEnded();
        shown.ActionSelected();
        Assert.True(shown.GetComponent<Animator>().GetBool("End"));
        shown.position = 1;
        Engine.Frame();
        Assert.Equal(new Vector3(5, 0, 0), shown.coins.transform.position);
        shown.posted();
        shown.endAnimationEnded();
        Engine.Run(0.1f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ObjectiveShowerProxy>());
        var data = m.GetComponentInParent<SwapScene>().data;
        Assert.Equal(3, ((ObjectsData)data["objects"].data).unusedCoins);
        Assert.Equal(7, ((BabyStatusData)data["babyStatus"].data).parentPoints);
        Assert.Equal(1, Saved().values["talk.posted"]);
    }
}
