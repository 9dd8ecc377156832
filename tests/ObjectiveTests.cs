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
}
