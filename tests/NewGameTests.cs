/*
 * Tests account creation and settings through the new-game components and what they save. Data is
 * read from the current scene's named entries. Reload restarts the engine on the same data path to
 * show that values persist. Each test builds its form or toggles under the current scene and
 * presses them by touch or by OnPointerClick. It then asserts BabyData, GameData, ObjectsData and
 * BabyStatusData before and after reloading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NewGameTests : GameTest
{
    static readonly Vector2 center = new Vector2(640, 360);

    static SwapScene Current { get { return MySceneManager.getCurrent(); } }
    /// <summary>
    /// The named entry is cast to T, so asking for the wrong type throws InvalidCastException.
    /// </summary>
    static T Get<T>(string name) where T : BaseData { return (T)Current.data[name].data; }

    static void Reload(string dataPath)
    {
        // Reset, the same data path and a fresh Setup, then the first scene is loaded and given
        // one frame, so everything is read back from what was saved.
        Engine.Reset();
        Engine.SetDataPath(dataPath);
        Host.Setup();
        Engine.LoadScene(Host.FirstScene);
        Engine.Frame();
    }

    static TextBox Box(string name, Transform parent)
    {
        return Host.Child(name, parent).AddComponent<TextBox>();
    }

    /// <summary>Options of a choice; the one at index chosen starts selected.</summary>
    static SelectableText[] Options(int count, int chosen, Transform parent)
    {
        // Only the option at index chosen starts activated; for example, Options(3, 2) activates
        // option2.
        return Enumerable.Range(0, count).Select(i =>
        {
            var t = Host.Child("option" + i, parent).AddComponent<SelectableText>();
            t.activated = i == chosen;
            return t;
        }).ToArray();
    }

    /// <summary>
    /// The SaveValue stores value under cathegory and parameter; group is optional, and null leaves
    /// the toggle ungrouped.
    /// </summary>
    static Toggle SaveToggle(string cathegory, string parameter, string value, Transform parent, ToggleGroup group = null)
    {
        var s = Host.Child(parameter + value, parent).AddComponent<SaveValue>();
        s.cathegory = cathegory;
        s.parameter = parameter;
        s.value = value;
        var toggle = s.GetComponent<Toggle>();
        toggle.group = group;
        return toggle;
    }

    /// <summary>The new-account form: the names, the options and the start button in the middle of the screen.</summary>
    static void NewAccountScene()
    {
        var scene = Host.SceneRoot(Host.NewGameScene);
        var form = Host.Child("Form", scene.transform);
        // The form stays inactive until every GameCreationAction field is set.
        form.SetActive(false);
        var start = form.AddComponent<GameCreationAction>();
        start.scene = scene;
        start.parentName = Box("parent", form.transform);
        start.lastName = Box("last", form.transform);
        start.babyMaleName = Box("male", form.transform);
        start.babyFemaleName = Box("female", form.transform);
        // The preselected options are skin 1, eye 2, hair 1 and tutorial 1; the test later expects
        // color 1, eyeNumber 2, a blond hair number and withTutorial false.
        start.skin = Options(2, 1, form.transform);
        start.eye = Options(3, 2, form.transform);
        start.hair = Options(4, 1, form.transform);
        start.tutorial = Options(2, 1, form.transform);
        // In viewport terms the form sits at the middle of the screen; with zero scale the
        // pixelInset alone makes it a 100-px square around the center, where the tap lands.
        form.transform.position = new Vector3(0.5f, 0.5f, 1);
        form.transform.localScale = new Vector3(0, 0, 1);
        form.AddComponent<GUITexture>().pixelInset = new Rect(-50, -50, 100, 100);
        form.AddComponent<InputObject>();
        form.AddComponent<PushableGUI>();
        form.SetActive(true);
        scene.gameObject.SetActive(true);
    }

    static void Touch(TouchPhase phase)
    {
        Engine.SetTouches(new Touch(0, center, phase));
        Engine.Frame();
    }

    [Fact]
    public void NewAccountFromTouchSavesBabyAndLoadsRoom()
    {
        // Registering the builder makes loading NewGameScene build this form.
        Engine.Scenes[Host.NewGameScene] = NewAccountScene;
        StartGame();
        // The scene must be current and enabled before the form is looked up and filled in.
        RunUntil(() => Current != null && Current.sceneName == Host.NewGameScene && Current.enabled);
        var form = GameObject.Find("Form").GetComponent<GameCreationAction>();
        form.parentName.GetComponent<InputField>().text = "Maria";
        form.lastName.GetComponent<InputField>().text = "Rossi";
        form.babyMaleName.GetComponent<InputField>().text = "Luca";
        form.babyFemaleName.GetComponent<InputField>().text = "Anna";

        Touch(TouchPhase.Began);
        Touch(TouchPhase.Ended);
        Engine.SetTouches();
        RunUntil(() => Current != null && Current.sceneName == Host.RoomScene);

        var baby = Get<BabyData>("baby");
        var game = Get<GameData>("game");
        // Whichever sex the baby got, its name is the matching one of the two names typed in.
        Assert.Equal(baby.male ? "Luca" : "Anna", baby.name);
        Assert.Equal(new[] { "Rossi", "Maria" }, new[] { baby.lastName, baby.parentName });
        Assert.Equal(new[] { 1, 2 }, new[] { baby.color, baby.eyeNumber });
        Assert.Contains(baby.hairNumber, baby.male ? baby.blondHairMale : baby.blondHairFemale);
        Assert.True(game.withAccount);
        Assert.False(game.withTutorial);

        // After reload the baby is a new object with the same values, and firstTooth is -1.
        Reload(dataPath);
        var again = Get<BabyData>("baby");
        Assert.NotSame(baby, again);
        Assert.Equal(new object[] { baby.name, baby.lastName, baby.parentName, baby.male, baby.hairNumber, baby.weight, -1 },
            new object[] { again.name, again.lastName, again.parentName, again.male, again.hairNumber, again.weight, again.firstTooth });
        Assert.Equal(baby.deformations, again.deformations);
        Assert.True(Get<GameData>("game").withAccount);
    }

    [Fact]
    public void SaveAndStartGeneratesBabyResetsStoresAndLoadsNextScene()
    {
        StartGame();
        var objects = Get<ObjectsData>("objects");
        objects.winCoins = 40;
        // Coins, a purchase and parent points give SaveAndStart something to reset.
        objects.buyElement("hat", false, null, false);
        var status = Get<BabyStatusData>("babyStatus");
        status.parentPoints = 7;
        status.change();

        var root = Current.transform;
        var sex = Host.Child("Sex", root).AddComponent<ToggleGroup>();
        SaveToggle("baby", "Male", "true", sex.transform, sex);
        var girl = SaveToggle("baby", "Male", "false", sex.transform, sex);
        var hair = Host.Child("Hair", root).AddComponent<ToggleGroup>();
        SaveToggle("baby", "HairColor", "2", hair.transform, hair).isOn = true;
        var start = Host.Child("Start", root).AddComponent<SaveAndStart>();
        start.nextScene = Host.RoomScene;
        start.groupsToFinalize = new[] { sex, hair };
        var button = start.gameObject.AddComponent<Button>();
        button.onClick.AddListener(start.StartGame);
        Engine.Frame();
        // Clicking the girl toggle and then the button runs StartGame with Male false and
        // HairColor 2 chosen.
        girl.OnPointerClick(null);
        button.OnPointerClick(null);

        var baby = Get<BabyData>("baby");
        Assert.False(baby.male);
        Assert.Contains(baby.hairNumber, baby.redHairFemale);
        Assert.InRange(baby.weight, baby.weightMin, baby.weightMax);
        // There are 19 deformations: the first 18 lie within -1 to 1, and the last is -1.
        Assert.Equal(19, baby.deformations.Length);
        Assert.All(baby.deformations.Take(18), d => Assert.InRange(d, -1f, 1f));
        Assert.Equal(-1, baby.deformations[18]);
        Assert.Equal(-1, baby.firstTooth);
        Assert.True(Get<GameData>("game").withAccount);
        Assert.False(Get<GameData>("game").withTutorial);
        // Starting a game clears unusedCoins, parentPoints and the purchases, and the winCoins of
        // 0 is still there after reload.
        Assert.Equal(new[] { 0, 0 }, new[] { objects.unusedCoins, status.parentPoints });
        Assert.Empty(objects.buyed);
        RunUntil(() => Current != null && Current.sceneName == Host.RoomScene);

        Reload(dataPath);
        Assert.Equal(0, Get<ObjectsData>("objects").winCoins);
        Assert.False(Get<BabyData>("baby").male);
        var choice = Host.Child("Account", Current.transform).AddComponent<SelectIfCreateAccount>();
        choice.createAccount = Host.Child("create", choice.transform);
        choice.dontCreateAccount = Host.Child("dontCreate", choice.transform);
        Engine.Frame();
        // With an account saved, SelectIfCreateAccount shows dontCreateAccount and hides
        // createAccount.
        Assert.False(choice.createAccount.activeSelf);
        Assert.True(choice.dontCreateAccount.activeSelf);
    }

    [Fact]
    public void SettingsToggleIsSavedAndShownAfterReload()
    {
        StartGame();
        // The toggle represents WithMusic = "false"; it starts off, and clicking it saves
        // withMusic as false.
        var music = SaveToggle("game", "WithMusic", "false", Current.transform);
        Engine.Frame();
        Assert.False(music.isOn);

        music.OnPointerClick(null);
        Assert.False(Get<GameData>("game").withMusic);

        Reload(dataPath);
        // The value reads back as the string "false", so a new toggle for that value starts on.
        Assert.Equal("false", Data.GetDataFromName("game").GetValue<string>("WithMusic"));
        var again = SaveToggle("game", "WithMusic", "false", Current.transform);
        Engine.Frame();
        Assert.True(again.isOn);
    }

    [Fact]
    public void SetupNewAccountStepsFadesAndResetsProgress()
    {
        StartGame();
        var objects = Get<ObjectsData>("objects");
        objects.winCoins = 40;
        var baby = Get<BabyData>("baby");
        baby.Name = "Luca";
        var g = Host.Child("Setup", Current.transform);
        g.SetActive(false);
        var setup = g.AddComponent<SetupNewAccount>();
        // On activation only the first canvas is enabled; the group's alpha goes from 0 to 1 over
        // about 1 s, between 0.3 and 0.7 at 0.5 s.
        setup.canvases = new[] { Host.Child("one", g.transform).AddComponent<Canvas>(), Host.Child("two", g.transform).AddComponent<Canvas>() };
        var group = g.GetComponent<CanvasGroup>();
        group.alpha = 0;
        g.SetActive(true);
        Assert.True(setup.canvases[0].enabled && !setup.canvases[1].enabled);
        Engine.Run(0.5f);
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Engine.Run(0.6f);
        Assert.Equal(1f, group.alpha);

        // Step moves to the second canvas, and back() is refused. Done resets winCoins to 0 but
        // keeps the baby's name.
        setup.Step();
        Assert.True(!setup.canvases[0].enabled && setup.canvases[1].enabled);
        Assert.False(setup.back());
        setup.Done();
        Assert.Equal(0, objects.winCoins);
        Assert.Equal("Luca", baby.name);

        // Disabling the component fades the group out to 0 within 1.1 s and turns off the current
        // canvas.
        setup.enabled = false;
        Engine.Run(1.1f);
        Assert.Equal(0f, group.alpha);
        Assert.False(setup.canvases[1].enabled);
    }
}
