/*
 * Exercises the game's reminder and settings features through the test engine: scheduled
 * notifications, saved shadow and notification choices, a toggle that remembers its value, the
 * rate reminder and sync prompt, and small screen, link and quality components. Tests that need a
 * scene register the "settings" scene with SettingsScene before StartGame and then reach it
 * through Load. Restart rebuilds the engine on the same data path, so saved values are read back
 * as they would be after a relaunch.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

public class ReminderSettingsTests : GameTest
{
    const string Settings = "settings";

    /// <summary>A scene with a remembered toggle, an input, and the sync prompt and rate reminder, both hidden.</summary>
    static void SettingsScene()
    {
        // A factory is registered under the scene name so that loadScene and reload build a fresh
        // copy each time; anything that survives a reload was therefore persisted and not kept on
        // these objects.
        Engine.Scenes[Settings] = () =>
        {
            var scene = Host.SceneRoot(Settings);
            scene.gameObject.AddComponent<InputStack>();
            Host.Child("Play", scene.transform).AddComponent<InputObject>();
            Host.Child("Toggle", scene.transform).AddComponent<Toggle>().gameObject.AddComponent<RememberValueToggle>();
            var sync = Host.Child("Boxes", scene.transform).AddComponent<TextBoxShowerSyncronizer>();
            sync.box = Host.Child("Sync", sync.transform).AddComponent<TextBoxShowerSync>();
            sync.rateBox = Host.Child("Rate", sync.transform).AddComponent<TextBoxShower>();
            // Both boxes start hidden, so activeSelf alone tells the tests whether the
            // synchronizer chose to show one.
            sync.box.gameObject.SetActive(false);
            sync.rateBox.gameObject.SetActive(false);
            // Activation comes last so every reference above is assigned before the components
            // start running.
            scene.gameObject.SetActive(true);
        };
    }

    static Transform Load(MySceneManager manager, bool reload = false)
    {
        // The previous scene is captured first, and the wait requires it to compare equal to null,
        // which for a Unity object means destroyed; the loop ends only once the old scene is gone
        // and a new one is current.
        var old = MySceneManager.getCurrent();
        if (reload) manager.reload(); else manager.loadScene(Settings);
        RunUntil(() => old == null && MySceneManager.getCurrent() != null);
        // One more frame lets the new scene finish enabling, since a scene becomes current a frame
        // before it is enabled.
        Engine.Frame();
        return MySceneManager.getCurrent().transform;
    }

    MySceneManager Restart()
    {
        // Quit and Reset tear down all engine objects, while reusing dataPath keeps the saved
        // files for the next StartGame to read.
        Engine.Quit();
        Engine.Reset();
        Engine.SetDataPath(dataPath);
        Host.Setup();
        // The level is forced back to 0 so a later assertion on the restored level cannot pass
        // just because the old value lingered.
        QualitySettings.SetQualityLevel(0);
        return StartGame();
    }

    [Fact]
    public void DailyAndWeeklyRemindersFireAtTheirTimeAndRepeat()
    {
        StartGame();
        // The ids asserted below (1, 2, 3) match the last number given to each call. Daily at
        // second 0 fires tomorrow at midnight, as today's has passed; weekly at 86399 with 3 fires
        // at 23:59:59 three days on; the translated daily at 86399 is still ahead today.
        MySceneManager.addDailyNotification(0, 1, "t", "x");
        MySceneManager.addWeeklyNotification(86399, 3, 2, "t", "x");
        MySceneManager.addInternationalizedDailyNotification(86399, 3, "reminder.title", "reminder.text");
        var s = Manager.Instance.Scheduled.OrderBy(n => n.id).ToArray();
        Assert.Equal(new[] { 1, 2, 3 }, s.Select(n => n.id));
        Assert.Equal(DateTime.Today.AddDays(1), s[0].triggerDateTime);
        Assert.Equal(DateTime.Today.AddSeconds(86399).AddDays(3), s[1].triggerDateTime);
        Assert.Equal(DateTime.Today.AddSeconds(86399), s[2].triggerDateTime);
        // Intervals are one day (86400 s) for both daily reminders and seven days (604800 s) for
        // the weekly one.
        Assert.Equal(new[] { 86400, 604800, 86400 }, s.Select(n => n.intervalSeconds));
        Assert.All(s, n => Assert.Equal("default_gold", n.profile));
        var i = MySceneManager.getCurrent().internationalization;
        // The translated reminder stores the texts looked up through the current scene's
        // internationalization, not the keys.
        Assert.Equal(i.getValue("reminder.title", null, null), s[2].title);
        Assert.Equal(i.getValue("reminder.text", null, null), s[2].text);
    }

    [Fact]
    public void ShadowAndNotificationChoicesAreSavedAndApplied()
    {
        var manager = StartGame();
        var game = (GameData)MySceneManager.getCurrent().data["game"].data;
        // Switching off and then on checks that each choice selects its own quality level; the
        // last choice, on, is what the restart must bring back.
        manager.setupShadows(false);
        Assert.Equal(manager.notShadowQualitySetting, QualitySettings.GetQualityLevel());
        manager.setupShadows(true);
        Assert.Equal(manager.shadowQualitySetting, QualitySettings.GetQualityLevel());
        Assert.True(game.Notifications);
        // No explicit save precedes the restart, so setting the property is expected to persist
        // it.
        game.Notifications = false;

        manager = Restart();
        game = (GameData)MySceneManager.getCurrent().data["game"].data;
        Assert.True(game.withShadows);
        Assert.Equal(manager.shadowQualitySetting, QualitySettings.GetQualityLevel());
        // After the relaunch the saved shadow choice restores both the quality level and hard-only
        // shadows.
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.False(game.Notifications);
    }

    [Fact]
    public void RememberedToggleKeepsItsValueAcrossAReload()
    {
        SettingsScene();
        var manager = StartGame();
        var toggle = Load(manager).Find("Toggle").GetComponent<Toggle>();
        Assert.False(toggle.isOn);
        // Only the toggle's value changes here; the reload then shows it was stored as a side
        // effect of that change.
        toggle.isOn = true;
        Assert.True(Load(manager, true).Find("Toggle").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void RateReminderShowsOnceItsDaysHavePassedUnlessRated()
    {
        SettingsScene();
        var manager = StartGame();
        Assert.False(Load(manager).Find("Boxes/Rate").gameObject.activeSelf);
        // The first visit stores the current time as a DateTime binary string under "remindRate",
        // so it is parsed back and must lie within the last minute.
        var first = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("remindRate")));
        Assert.InRange(DateTime.Now - first, TimeSpan.Zero, TimeSpan.FromMinutes(1));

        // Moving the stored time one day back makes the reminder due on the next reload.
        PlayerPrefs.SetString("remindRate", first.AddDays(-1).ToBinary().ToString());
        Assert.True(Load(manager, true).Find("Boxes/Rate").gameObject.activeSelf);

        // Marking the running version as rated hides the reminder even though its time has passed.
        PlayerPrefs.SetString("lastRatedVersion", Application.version);
        Assert.False(Load(manager, true).Find("Boxes/Rate").gameObject.activeSelf);
    }

    [Fact]
    public void SyncConflictPromptComesFirstAndLocksInput()
    {
        SettingsScene();
        var manager = StartGame();
        // The rate reminder is made due, so the test shows that the sync prompt wins over it and
        // that the reminder is not simply idle.
        PlayerPrefs.SetString("remindRate", DateTime.Now.AddDays(-5).ToBinary().ToString());
        manager.dataSync.conflicting = true;
        var scene = Load(manager);
        Assert.True(scene.Find("Boxes/Sync").gameObject.activeSelf);
        Assert.False(scene.Find("Boxes/Rate").gameObject.activeSelf);
        // While the conflict prompt shows, other input objects in the scene are disabled.
        Assert.False(scene.Find("Play").GetComponent<InputObject>().enabled);
    }

    [Fact]
    public void ScreenLinkAndQualityComponentsApplyTheirSettings()
    {
        // Components are added to an inactive object so their fields, such as the link addresses,
        // are set before activation starts them.
        var g = new GameObject("Settings");
        g.SetActive(false);
        g.AddComponent<DontShutDownScreen>();
        g.AddComponent<DynamicGISetup>();
        var link = g.AddComponent<OpenLink>();
        link.url = "https://example.org/standard";
        link.goldUrl = "https://example.org/gold";
        // At time scale zero the screen is kept from sleeping; at one it returns to the system
        // setting. The switch back and forth shows the component checks this every frame.
        Time.timeScale = 0;
        g.SetActive(true);
        Engine.Frame();
        Assert.Equal("Room", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Time.timeScale = 1;
        Engine.Frame();
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        Time.timeScale = 0;
        Engine.Frame();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        // In this test setup Open uses goldUrl, not url.
        link.Open();
        Assert.Equal(link.goldUrl, Application.openedURL);
    }
}
