/*
 * Builds rooms in code and plays them on the test engine's clock to check the crawling objective
 * and the first-steps walking game. Room creates a scene with an ObjectiveManager and the shared
 * "crawl" objective, and each test wires its components underneath it. Show then activates the
 * scene and runs 2.5 s so that start-up completes before any input. For the walking game, Steps
 * builds the baby, its animator states and three minigames, and points listeners at the counter
 * fields. TapPoints and Link drive those minigames directly, and Lives counts the life icons that
 * are still visible.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CrawlTests : GameTest
{
    /// <summary>
    /// Set by Room and read by every test, so Room must run before any test wires a component to
    /// the objective.
    /// </summary>
    ObjectiveCrawling objective;

    /// <summary>A room with the objective "crawl", to fill and then Show.</summary>
    Transform Room()
    {
        var scene = Host.SceneRoot(Host.RoomScene);
        // The InputStack goes on the scene root before any input component is added below it.
        scene.gameObject.AddComponent<InputStack>();
        var m = scene.objectiveManager = Add<ObjectiveManager>("Objectives", scene.transform);
        objective = Add<ObjectiveCrawling>("crawl", m.transform);
        objective.objectiveName = "crawl";
        return scene.transform;
    }

    static void Show(Transform room)
    {
        room.gameObject.SetActive(true);
        // The 2.5 s of engine time lets activation and start-up finish, so the assertions that
        // follow see a running room.
        Engine.Run(2.5f);
    }

    /// <summary>
    /// Creates a named child under parent and returns the new component of type T, so one call can
    /// both build and wire.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component { return Host.Child(name, parent).AddComponent<T>(); }

    [Fact]
    public void CrawlStopsAtAFallUntilADragThenCountsTheRunAndPutsTheChildBack()
    {
        var root = Room();
        Transform cradle = Host.Child("Cradle", root).transform, track;
        var baby = Add<Animator>("Baby", cradle).gameObject.AddComponent<Character>();
        var other = Add<InputObject>("Toy", root);
        var floor = Host.Child("Floor", root);
        // The drop area covers the whole 1280 by 720 rect, so a drag anywhere on the floor lands
        // inside it.
        floor.AddComponent<DropAreaRect>().rect = new Rect(0, 0, 1280, 720);
        floor.AddComponent<DragGesture>();
        var crawl = Add<CrawlAction>("Crawl", root);
        crawl.playAnimation = crawl.gameObject.AddComponent<PlayAnimationUse>();
        crawl.inputs = new[] { floor.AddComponent<InputObject>() };
        crawl.action = floor.AddComponent<CrawlDragAction>();
        crawl.input = floor.AddComponent<InputSpecialization>();
        crawl.child = baby.transform;
        crawl.targets = new[] { track = Host.Child("Track", root).transform };
        crawl.backTarget = cradle;
        crawl.fadeCamera = root.Find("Fade").GetComponent<FullscreenFade>();
        crawl.anim = Add<Animation>("Path", root);
        // The clip lasts 10 s, so each second of crawling moves the path's normalizedTime forward
        // by 0.1.
        crawl.anim.AddClip(new AnimationClip { name = "crawl", length = 10 }, crawl.animationName = "crawl");
        crawl.bar = crawl.timeIndicator = new Texture2D(2, 1);
        crawl.babyIndicator = new Texture2D(1, 2);
        // Setting the minimum and maximum to the same value fixes the first fall at exactly 4 s,
        // with one or two falls allowed.
        crawl.minimumInitialWaitForFalling = crawl.maximumInitialWaitForFalling = 4;
        crawl.minimumFallings = 1;
        crawl.maximumFallings = 2;
        crawl.objective = objective;
        crawl.objectsDataString = "objects";
        crawl.helpAction = Add<HelpAction>("Help", root);
        crawl.slides = Add<ButtonInput>("Slides", root).gameObject.AddComponent<HelpSlides>();
        crawl.slides.slides = new[] { Host.Child("Slide", crawl.slides.transform) };
        crawl.slides.slides[0].SetActive(false);
        crawl.bookBar = Add<BarDragInfo>("Bar", root).gameObject;
        crawl.bookButton = Add<MyButton>("Book", crawl.bookBar.transform);
        Show(root);
        // Reads the indicatorRect field by reflection, so the bar layout can be checked against
        // barSize scaled to half the screen height.
        var indicator = (Rect)typeof(CrawlAction).GetField("indicatorRect", (System.Reflection.BindingFlags)36).GetValue(crawl);
        Assert.Equal(crawl.barSize * Screen.height / 2, indicator.width, 3);
        var path = crawl.anim["crawl"];
        crawl.playAnimation.act();
        // Waits up to 10 s for the "crawlingDown" bool, which is when the baby has fallen; by then
        // it must be moved onto the track.
        RunUntil(() => baby.GetComponent<Animator>().GetBool("crawlingDown"), 10);
        Assert.Same(track, baby.transform.parent);
        // While the baby is down, the first help slide shows, the other input object and the help
        // action are switched off, and a flag is saved under "objects.helpCrawlDone".
        Assert.True(crawl.slides.slides[0].activeSelf && !other.enabled && !crawl.helpAction.actived);
        Assert.Equal(1, PlayerPrefs.GetInt("objects.helpCrawlDone"));
        Engine.Run(1.5f);
        float stopped = path.normalizedTime;
        // With a 4 s wait on a 10 s clip, the path stops at 4 / 10 = 0.4 of its length, plus at
        // most one frame.
        Assert.InRange(stopped, 0.4f, 0.41f);
        Engine.Run(2);
        // Two more seconds without a drag leave normalizedTime exactly where it stopped.
        Assert.Equal(stopped, path.normalizedTime);
        foreach (var t in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended })
        {
            // The finger begins at x 600 and then moves and ends at x 700, a 100-pixel drag along
            // y 300 on the floor.
            Engine.SetTouches(new Touch(0, new Vector2(t == TouchPhase.Began ? 600 : 700, 300), t));
            Engine.Frame();
        }
        Engine.SetTouches();
        Engine.Run(1.2f);
        // After the drag the path moves again, but the objective is not yet done because the run
        // has not finished.
        Assert.True(path.normalizedTime > stopped && !objective.done);
        // The objective counts the run exactly once, and afterwards the child is put back under
        // the cradle, its back target.
        RunUntil(() => objective.done && objective.timesInTheDay == 1, 10);
        RunUntil(() => baby.transform.parent == cradle, 5);
        Engine.Run(1.5f);
        Assert.False(baby.GetComponent<Animator>().GetBool("crawling"));
        // After the run, the other input and the help action are on again, the fade is cleared,
        // and the bar's active button is the book button.
        Assert.True(other.enabled && crawl.helpAction.actived && crawl.fadeCamera.factor == 0);
        Assert.Same(crawl.bookButton.gameObject, crawl.bookBar.GetComponent<BarDragInfo>().activeButton);
    }

    FirstSteps steps;
    FirstStepsMinigameRadar balance;
    FirstStepsMinigamePoints points;
    FirstStepsMinigameLines numbers;
    RectTransform dot;
    /// <summary>
    /// Counters that the listeners added in Steps increment; xUnit creates a new instance for each
    /// test, so every test starts them at zero.
    /// </summary>
    int won, lost, ended, failed, succeeded;

    static T Ui<T>(string name, Transform parent) where T : Component
    {
        var g = Add<RectTransform>(name, parent).gameObject;
        // When T is RectTransform, GetComponent returns the RectTransform that was just added, so
        // no second one is created.
        return g.GetComponent<T>() ?? g.AddComponent<T>();
    }

    /// <summary>The walking game, started: a baby whose Walk state tells "walking normally", 3 lives, minigames balance 0
    /// (inactive, so left out, unless played), points 1, numbers 2 (3 points in 1 s), all but play's bit set today; 4 s of
    /// walking, 2 minigames.</summary>
    void Steps(int play)
    {
        var root = Room();
        var g = Host.Child("FirstSteps", root.Find("Content")).transform;
        g.gameObject.SetActive(false);
        g.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
        steps = g.gameObject.AddComponent<FirstSteps>();
        steps.objective = objective;
        steps.extraTimeStart = steps.minigamesStartingTime = 0.5f;
        steps.minigamesTotalTime = 4;
        steps.minigamesToDo = 2;
        steps.minigamesMinimumDistance = steps.extraTimeWin = steps.extraTimeLose = 1;
        steps.onWin.AddListener(() => won++);
        steps.onLose.AddListener(() => lost++);
        steps.onGameEnded.AddListener(() => ended++);
        steps.babyStartingPosition = Host.Child("Start", g).transform;
        var baby = steps.babyPrefab = Engine.Prefab("walker").AddComponent<Animator>().gameObject.AddComponent<Baby>();
        baby.baseSkeleton = Add<SkinnedMeshRenderer>("Body", baby.transform);
        baby.bodyTextures = baby.eyeColors = baby.maleHairTexture = baby.femaleHairTexture = new Texture[] { new Texture2D(1, 1) };
        baby.defaultMaleHairModel = baby.defaultFemaleHairModel = Engine.Prefab("hair");
        baby.grow = false;
        // The Walk state sends "FirstStepsWalkingNormal" upward on entering and
        // "FirstStepsNotWalkingNormal" on leaving; the other states give the game states to pass
        // through on a minigame or a fall.
        var c = baby.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
        c.AddState("Idle");
        c.AddState("Walk", 1, true, new SendMessageInBehaviour { type = SendMessageInBehaviour.MessageType.Upward,
            messageOnEntering = "FirstStepsWalkingNormal", messageOnExiting = "FirstStepsNotWalkingNormal" });
        c.AddState("Minigame");
        c.AddState("Fall", 0.5f);
        c.AddTransition("Idle", "Walk", "FirstSteps");
        c.AddTransition("Walk", "Minigame", "Minigame>-1");
        c.AddTransition("Minigame", "Fall", "FirstSteps/Down");
        c.AddTransition("Minigame", "Walk", "Minigame<0");
        c.AddTransition("Fall", "Walk", 1f);
        steps.lifeContainer = Ui<RectTransform>("Lives", root);
        steps.lifeAnimator = Engine.Prefab("life").AddComponent<Animator>();

        balance = Add<FirstStepsMinigameRadar>("Balance", g);
        // The balance round lasts 3 s before a fall counts as a failure.
        balance.difficultySettings = new[] { new FirstStepsMinigameArrows.DifficultySettings { time = 3 } };
        var gui = Ui<FirstStepsMinigameRadarGUI>("Radar", g);
        gui.minigame = balance;
        gui.innerArea = gui.referenceInnerArea = Ui<RectTransform>("Inner", gui.transform);
        gui.innerArea.sizeDelta = Vector2.zero;
        dot = gui.point = Ui<RectTransform>("Dot", gui.transform);
        gui.gameObject.SetActive(false);
        balance.onEnable.AddListener(() => gui.gameObject.SetActive(true));
        balance.onDisable.AddListener(() => gui.gameObject.SetActive(false));

        points = Add<FirstStepsMinigamePoints>("Points", g);
        points.minigameIndex = 1;
        // The points round needs 3 taps within 1 s; the numbers round below uses the same area and
        // also has 3 targets.
        points.difficultySettings = new[] { new FirstStepsMinigamePoints.DifficultySettings { time = 1, numberOfPoints = 3 } };
        var area = points.randomPlacements = Ui<RectTransform>("Area", g);
        area.sizeDelta = new Vector2(800, 400);
        area.position = new Vector3(640, 360, 0);
        points.touchButton = Ui<Animator>("Point", g);

        numbers = Add<FirstStepsMinigameLines>("Numbers", g);
        numbers.minigameIndex = 2;
        numbers.difficultySettings = new[] { new FirstStepsMinigameLines.DifficultySettings { time = 1, numberOfPoints = 3 } };
        numbers.randomPlacements = area;
        numbers.refNumber = Ui<Animator>("Number", g);
        var image = Ui<Image>("Image", numbers.refNumber.transform);
        image.enabled = false;
        image.gameObject.AddComponent<FirstStepsMinigameLinesRefNumber>().minigame = numbers;
        numbers.refNumbers = new[] { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
        numbers.lineSample = Ui<RectTransform>("Line", g);
        numbers.lineSample.gameObject.SetActive(false);
        // All three minigames start disabled, and their success and failure events feed the shared
        // counters.
        foreach (var m in new FirstStepsMinigame[] { balance, points, numbers })
        {
            m.enabled = false;
            m.onFailure.AddListener(() => failed++);
            m.onSuccess.AddListener(() => succeeded++);
        }
        Show(root);
        balance.gameObject.SetActive(play == 0);
        // Clears only the bit of the minigame under test; for example, play 1 gives 7 & ~2 = 5,
        // and a win must set it back to 7.
        objective.extraParam = 7 & ~(1 << play);
        // The game is switched on only after Show, so it starts inside a room that is already
        // running.
        steps.gameObject.SetActive(true);
    }

    /// <summary>
    /// Counts the life icons whose Animator does not have "Hide" set; a fresh game shows 3.
    /// </summary>
    int Lives() { return steps.lifeContainer.Cast<Transform>().Count(t => !t.GetComponent<Animator>().GetBool("Hide")); }

    Animator[] Dots() { return points.randomPlacements.GetComponentsInChildren<Animator>(); }

    void TapPoints(int n)
    {
        // Waits up to 60 s for the points round to be live with its 3 dots before tapping.
        RunUntil(() => points.enabled && Dots().Length == 3, 60);
        for (int i = 0; i < n; i++) points.PointClicked();
    }

    [Fact]
    public void FirstStepsWonSetsItsMinigameBitAndCountsTheRun()
    {
        Steps(1);
        // Lowering minigamesToDo to 1 after start-up means a single success wins the game.
        steps.minigamesToDo = 1;
        TapPoints(3);
        Assert.Equal(1, succeeded);
        RunUntil(() => won == 1, 10);
        Assert.Equal(7, objective.extraParam);
        Assert.True(objective.done && objective.timesInTheDay == 1 && lost == 0);
        RunUntil(() => ended == 1, 2);
        // Switching the game off and on again and then running 8 s with no taps must not bring a
        // second win.
        steps.gameObject.SetActive(false);
        steps.gameObject.SetActive(true);
        Engine.Run(8);
        Assert.Equal(1, won);
    }

    [Fact]
    public void PointsTooFewInTimeFailUntilTheLivesRunOutAndTheGameIsLost()
    {
        Steps(1);
        TapPoints(1);
        // One tap enables the next dot only, so the dots are taken in sequence.
        Assert.True(Dots()[1].GetBool("Enabled") && !Dots()[2].GetBool("Enabled"));
        RunUntil(() => failed == 1, 3);
        Assert.All(Dots(), d => Assert.True(d.GetBool("Failed")));
        // The first failure costs one of the 3 lives.
        Assert.Equal(2, Lives());
        RunUntil(() => lost == 1, 60);
        Assert.True(failed == 3 && Lives() == 0);
        RunUntil(() => ended == 1, 2);
        // A lost game leaves the objective undone and its bit clear, so extraParam stays 5.
        Assert.True(won == 0 && succeeded == 0 && !objective.done && objective.extraParam == 5);
    }

    /// <summary>Drags from number 0 over the given ones, as the event system does.</summary>
    void Link(params int[] order)
    {
        // Waits for the numbers round to lay out its 3 numbers before dragging between them.
        RunUntil(() => numbers.enabled && numbers.CurrentPlacements != null && numbers.CurrentPlacements.Count == 3, 60);
        var refs = numbers.CurrentPlacements.Select(p => p.GetComponentInChildren<FirstStepsMinigameLinesRefNumber>()).ToArray();
        var e = new PointerEventData(null) { position = refs[0].transform.position };
        refs[0].OnBeginDrag(e);
        // Each drag step reports the position of the next number, with the drag starting and
        // ending on number 0.
        foreach (var i in order) refs[0].OnDrag(new PointerEventData(null) { position = refs[i].transform.position });
        refs[0].OnEndDrag(e);
        Engine.Frame();
    }

    [Fact]
    public void NumbersLinkedOutOfOrderFailAndInOrderSucceed()
    {
        Steps(2);
        Link(2, 1);
        RunUntil(() => failed == 1, 3);
        RunUntil(() => !numbers.enabled, 1);
        Link(1, 2);
        Assert.True(succeeded == 1 && failed == 1);
        // The in-order drag 0 to 1 to 2 leaves exactly two line objects, one for each link.
        Assert.Equal(2, numbers.randomPlacements.GetComponentsInChildren<RectTransform>().Count(t => t.name.StartsWith("Line")));
    }

    [Fact]
    public void BalanceTiltedOverFailsAndHeldByTiltingBackSucceeds()
    {
        Steps(0);
        // Undoes the minigame's base tilt around x, so an acceleration given level can be turned
        // into the device frame the game reads.
        var level = Quaternion.Inverse(Quaternion.Euler(balance.baseAngle, 0, 0));
        RunUntil(() => balance.enabled, 60);
        // A steady sideways pull tips the balance over, which must fail within 4 s.
        Engine.SetAcceleration(level * Vector3.right);
        RunUntil(() => failed == 1, 4);
        RunUntil(() => !balance.enabled, 1);
        RunUntil(() => balance.enabled && balance.EquilibriumX != 0, 60);
        Engine.Frame();
        // One frame after a new round begins, the dot sits at EquilibriumX scaled by 50.
        Assert.Equal(balance.EquilibriumX * 50, dot.anchoredPosition.x, 3);
        for (float end = Time.time + 4; succeeded == 0 && failed == 1 && Time.time < end; Engine.Frame())
            Engine.SetAcceleration(level * new Vector3(balance.EquilibriumX, balance.EquilibriumY) * -4);
        Assert.True(succeeded == 1 && failed == 1);
    }
}
