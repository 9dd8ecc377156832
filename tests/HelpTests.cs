/*
 * Builds help-related scenes in code and checks them with simulated touches on the test engine's
 * clock. Room provides a scene with a Sequence, a GUIInfo and an out-of-hours "bath" objective.
 * Help places a help button in the screen corner, Element and Step add ObjectiveHelp elements and
 * ordered sequence actions to it, and Tap presses at the corner where that button sits. DrLive
 * reads GUIInfo.drLive, which the tests treat as true while a help sequence is running. Other
 * tests cover the diaper hand, the bar hand, the text panel, slides, and video slides that end by
 * switching scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HelpTests : GameTest
{
    /// <summary>
    /// 128, 72 is a tenth of 1280 by 720, the same 0.1 fractions that Help passes to ScreenButton,
    /// so Tap lands on the help button.
    /// </summary>
    static readonly Vector2 corner = new Vector2(128, 72);

    /// <summary>A room with a Sequence, a GUIInfo and objectives; "bath" is today's but not in its hours.</summary>
    static SwapScene Room()
    {
        var scene = Host.SceneRoot(Host.RoomScene);
        scene.gameObject.AddComponent<Sequence>();
        Host.Child("GUI", scene.transform).AddComponent<GUIInfo>();
        var m = Host.Child("Objectives", scene.transform).AddComponent<ObjectiveManager>();
        var bath = Host.Child("Bath", m.transform).AddComponent<Objective>();
        bath.objectiveName = "bath";
        bath.dynamic = true;
        // An ending hour of 0 puts "bath" outside its hours, so helps and video slides tied to it
        // are not usable.
        bath.endingHour = 0;
        scene.objectiveManager = m;
        scene.gameObject.SetActive(true);
        // One frame after activation lets the scene's components start before the test adds
        // elements.
        Engine.Frame();
        return scene;
    }

    /// <summary>The help button in the corner over the elements; it hides "Bars" while a help runs.</summary>
    static HelpAction Help(params HelpElement[] elements)
    {
        var g = ScreenButton("Help", SwapScene.GetScene().transform, 0.1f, 0.1f, 80);
        g.AddComponent<MyButton>();
        g.AddComponent<ButtonInput>();
        var help = g.AddComponent<HelpAction>();
        help.elements = elements;
        // A sibling called "Bars" is created next to the button to be hidden while a help runs.
        help.disableDuringHelp = new[] { Host.Child("Bars", g.transform.parent) };
        g.SetActive(true);
        return help;
    }

    static ObjectiveHelp Element(int priority, Objective objective = null)
    {
        var e = Host.Child("Element", SwapScene.GetScene().transform).AddComponent<ObjectiveHelp>();
        e.sequence = SwapScene.GetScene().GetComponent<Sequence>();
        e.priority = priority;
        e.objective = objective;
        return e;
    }

    /// <summary>
    /// Adds a sequence action to the element's object; order, not the order in which actions are
    /// added, decides when it runs.
    /// </summary>
    static T Step<T>(Component on, int order) where T : SequenceAction
    {
        var s = on.gameObject.AddComponent<T>();
        s.order = order;
        return s;
    }

    static void Finger(Vector2 at, TouchPhase phase)
    {
        Engine.SetTouches(new Touch(0, at, phase));
        Engine.Frame();
    }

    static void Tap()
    {
        Finger(corner, TouchPhase.Began);
        Finger(corner, TouchPhase.Ended);
        Engine.SetTouches();
        Engine.Frame();
    }

    static bool DrLive() { return SwapScene.GetScene().GetComponentInChildren<GUIInfo>().drLive; }

    [Fact]
    public void HelpButtonRunsItsStepsInOrderToTheEnd()
    {
        Room();
        var e = Element(0);
        var wait = Step<SequenceWait>(e, 1);
        // Order 0 runs before the wait at order 1, even though it is added after it.
        var play = Step<SequencePlayAnimation>(e, 0);
        play.target = e.gameObject.AddComponent<Animation>();
        play.clip = new AnimationClip { name = "wave", length = 1 };
        play.target.AddClip(play.clip, "wave");
        play.wait = true;
        var help = Help(e);
        var hidden = help.disableDuringHelp[0];

        Tap();
        Assert.True(DrLive());
        Assert.False(hidden.activeSelf);
        Assert.True(play.target.IsPlaying("wave"));
        // The 1 s wave has finished, but the help stays live until the wait step is marked
        // terminated.
        Engine.Run(1.2f);
        Assert.True(DrLive());
        wait.terminated = true;
        Engine.Frame();
        Assert.False(DrLive());
        Assert.True(hidden.activeSelf && help.executed);
        // After the end, the hidden bar is restored and neither button is left clicked or pressed.
        Assert.False(help.GetComponent<ButtonInput>().clicked || help.GetComponent<MyButton>().pressed);
    }

    [Fact]
    public void HelpPicksTheHighestUsablePriorityAndBackEndsIt()
    {
        var scene = Room();
        var bath = scene.objectiveManager.objectives["bath"];
        // elements[0] has the highest priority but is tied to the out-of-hours bath, so a press
        // must pick elements[1] at priority 1.
        var elements = new[] { Element(2, bath), Element(1), Element(0) };
        var marks = new MonoBehaviour[3];
        for (int i = 0; i < 3; i++)
        {
            marks[i] = elements[i].gameObject.AddComponent<Reference>();
            marks[i].enabled = false;
            Step<SequenceWait>(elements[i], 0).enableWhileWait = new[] { marks[i] };
        }
        var help = Help(elements);

        Tap();
        // Asking to show another element while a help runs does not replace it; only mark 1 stays
        // on.
        help.ShowElement(elements[2]);
        Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(marks, m => m.enabled));

        // Going back ends the running help, switches its mark off and leaves the button unclicked.
        BackStack.getBackStack().goBack();
        Assert.False(DrLive() || marks[1].enabled);
        Assert.True(help.executed && !help.GetComponent<ButtonInput>().clicked);

        // One help at a time, however it started; with none usable the press ends at once.
        help.startHelpElement(elements[0]);
        Tap();
        Assert.True(marks[0].enabled && !marks[1].enabled);
        BackStack.getBackStack().goBack();
        // With 1 and 2 disabled, only the unusable bath element remains.
        elements[1].enabled = elements[2].enabled = false;
        Tap();
        Assert.False(DrLive() || help.GetComponent<ButtonInput>().clicked);
        Assert.True(help.disableDuringHelp[0].activeSelf);
    }

    [Fact]
    public void DiaperHelpShowsTheButtonHandAfterItsDelayAndTheHandWaitsForTheBar()
    {
        var scene = Room();
        var diaper = Host.Child("Diaper", scene.objectiveManager.transform).AddComponent<ObjectiveDiaper>();
        diaper.objectiveName = "diaper";
        var info = Host.Child("Bar", scene.transform).AddComponent<BarDragInfo>();
        // The bar starts closed; the hand must wait until expansion reaches 1.
        info.expansion = 0;
        var g = Host.Child("Hand", scene.transform);
        g.SetActive(false);
        var hand = g.AddComponent<HandBase>();
        var move = g.AddComponent<MoveHandButton>();
        move.enabled = false;
        move.button = Help().GetComponent<MyButton>();
        move.handBar = Host.Child("BarHand", scene.transform).AddComponent<HandDragBar>();
        move.handBar.bar = info;
        var help = g.AddComponent<EnableDiaperHelp>();
        help.objectives = new[] { diaper };
        help.helpAction = move.button.GetComponent<HelpAction>();
        help.helpElement = Element(0);
        g.SetActive(true);

        help.enabled = false;
        // While the diaper help is disabled, 3.5 s pass without the hand mover being switched on.
        Engine.Run(3.5f);
        Assert.False(move.enabled);
        help.enabled = true;
        Engine.Run(3.5f);
        // Once enabled, the help turns the mover on after its delay, but the hand stays hidden
        // while the bar is closed.
        Assert.True(move.enabled && !hand.visible);
        help.enabled = false;
        help.enabled = true;
        Engine.Run(3.5f);
        info.expansion = 1;
        Engine.Run(0.5f);
        // Half a second after the bar opens, the hand shows.
        Assert.True(hand.visible);
    }

    [Fact]
    public void TutorialHandOnTheBarHidesWhileTouchedAndTheOpenedBarEndsTheStep()
    {
        var scene = Room();
        var bar = Host.Child("Bar", scene.transform);
        bar.AddComponent<InputObject>();
        // The drop area and the bar's area are the same rect, x 500 to 700 and y 300 to 700.
        bar.AddComponent<DropAreaRect>().rect = new Rect(500, 300, 200, 400);
        var info = bar.AddComponent<BarDragInfo>();
        info.area = new Rect(500, 300, 200, 400);
        info.expansion = 0;
        var g = Host.Child("Hand", scene.transform);
        g.AddComponent<RectTransform>();
        g.AddComponent<Image>();
        var hand = g.AddComponent<HandDragBar>();
        hand.bar = info;
        hand.hideWhenDragBar = hand.signalExpansion = true;
        var e = Element(0);
        Step<SequenceExpandBar>(e, 0).hand = hand;
        Help(e);

        Tap();
        Engine.Run(0.5f);
        Assert.True(hand.visible);
        // The hand is shown inside the middle of the bar, between y 400 and 600.
        Assert.InRange(hand.position.y, 400, 600);
        // A drag from y 650 down to 400 stays inside the bar; while it is touched, the hand hides
        // but the help keeps running.
        Finger(new Vector2(600, 650), TouchPhase.Began);
        Finger(new Vector2(600, 400), TouchPhase.Moved);
        Engine.Run(0.5f);
        Assert.False(hand.visible);
        Assert.True(DrLive());
        Finger(new Vector2(600, 400), TouchPhase.Ended);
        Engine.SetTouches();
        Engine.Run(0.5f);
        // Releasing opens the bar fully, which ends the expand step and so the help.
        Assert.Equal(1, info.expansion);
        Assert.False(hand.visible);
        Assert.False(DrLive());
        Tap();
        Engine.Run(0.5f);
        Assert.True(hand.visible && hand.enabled);
        // Going back from a second run hides and disables the hand and ends the help within 1.5 s.
        BackStack.getBackStack().goBack();
        Engine.Run(1.5f);
        Assert.False(hand.visible || hand.enabled || DrLive());
    }

    [Fact]
    public void TextPanelFadesInAndBackOut()
    {
        var panel = Host.Child("Panel", Room().transform).AddComponent<ShowTextAction>();
        panel.plane = Host.Child("Plane", panel.transform).AddComponent<MeshRenderer>();
        panel.plane.sharedMaterial = new Material((Shader)null);
        var text = Host.Child("Text", panel.transform).AddComponent<TMPro.TextMeshPro>();
        panel.textObjects = new[] { text };
        panel.ActionSelected();
        Engine.Run(1.2f);
        Assert.Equal(1f, text.color.a);
        panel.goBack();
        Engine.Run(1.2f);
        // Alpha values are never negative, so a sum of 0 means both the text and the plane have
        // faded out.
        Assert.Equal(0f, text.color.a + panel.plane.material.color.a);
    }

    [Fact]
    public void HelpSlidesGoOnWithATouchAndEndAfterTheLast()
    {
        var slides = Host.Child("Slides", Room().transform).AddComponent<HelpSlides>();
        var button = slides.gameObject.AddComponent<ButtonInput>();
        slides.slides = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var g = slides.slides[i] = Host.Child("Slide" + i, slides.transform);
            g.SetActive(false);
            // Each slide covers the full screen and takes input, so a corner tap reaches whichever
            // slide is showing.
            g.AddComponent<GUITexture>().pixelInset = new Rect(0, 0, 1280, 720);
            g.AddComponent<InputObject>();
            g.AddComponent<NextSlide>();
        }
        button.act();
        Assert.True(slides.slides[0].activeSelf);
        Tap();
        Assert.True(!slides.slides[0].activeSelf && slides.slides[1].activeSelf);
        Tap();
        // A tap on the last slide closes the slides and clears the button's click.
        Assert.False(slides.slides[1].activeSelf || button.clicked);
        slides.actived = false;
        button.act();
        // With actived cleared, act no longer opens the first slide.
        Assert.False(slides.slides[0].activeSelf);
    }

    [Fact]
    public void SlidesShowInOrderAndBackClosesThem()
    {
        var scene = Room();
        var textures = new[] { new Texture2D(4, 4), new Texture2D(8, 8) };
        // The test engine's resources answer to the names in list.slides, and each texture is
        // distinct so the assertions can tell which one is shown.
        for (int i = 0; i < 2; i++) Engine.Resources["slide" + i] = textures[i];
        var g = Host.Child("Slides", scene.transform);
        g.SetActive(false);
        var c = new RuntimeAnimatorController();
        c.AddState("Slide", 1, true);
        c.AddState("Closing", 0.2f, false, ScriptableObject.CreateInstance<HideAfter>());
        c.AddState("Closed");
        // A click moves to Closing only together with the "Last" condition; Closing then reaches
        // Closed after its length.
        c.AddTransition("Slide", "Closing", "Click", "Last");
        c.AddTransition("Closing", "Closed", 1);
        g.AddComponent<Animator>().runtimeAnimatorController = c;
        g.AddComponent<Button>();
        var slides = g.AddComponent<SlidesController>();
        slides.slide = Host.Child("Slide", g.transform).AddComponent<Image>();
        slides.previousSlide = Host.Child("Previous", g.transform).AddComponent<Image>();
        var list = Host.Child("Book", scene.transform).AddComponent<SlidesList>();
        list.controller = slides;
        list.slides = new[] { "slide0", "slide1" };
        Engine.Frame();

        list.GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Assert.Same(textures[0], slides.slide.sprite.texture);
        g.GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
        Assert.Same(textures[1], slides.slide.sprite.texture);
        // Advancing keeps the slide it left as previousSlide.
        Assert.Same(textures[0], slides.previousSlide.sprite.texture);

        BackStack.getBackStack().goBack();
        Engine.Run(0.5f);
        Assert.False(g.activeSelf);
        // Going back closes the panel and clears the current sprite.
        Assert.True(slides.slide.sprite == null);
    }

    [Fact]
    public void VideoPanelOpensTheUsableVideoPlaysItAndReactsToItsEnd()
    {
        var scene = Room();
        // Gives bath.mp4 a length of 2 s, which the timings below rely on.
        MediaPlayerCtrl.VideoLengths["bath.mp4"] = 2;
        var g = Host.Child("Video", scene.transform);
        g.SetActive(false);
        var c = new RuntimeAnimatorController();
        c.AddState("Hidden");
        c.AddState("Shown", 1, true);
        c.AddState("Ended", 1, true);
        var hide = ScriptableObject.CreateInstance<SendMessageInBehaviour>();
        hide.messageOnEntering = "Hide";
        c.AddState("Closed", 1, false, hide);
        c.AddTransition("Hidden", "Shown", "Show");
        c.AddTransition("Shown", "Ended", "Ended");
        // A null source lets "Hide" reach Closed from any state, and entering Closed sends a
        // "Hide" message.
        c.AddTransition(null, "Closed", "Hide");
        var animator = g.AddComponent<Animator>();
        animator.runtimeAnimatorController = c;
        var player = Host.Child("Frame", g.transform).AddComponent<MediaPlayerCtrl>();
        player.m_bAutoPlay = false;
        var atEnd = player.gameObject.AddComponent<TriggerAtVideoEnd>();
        atEnd.animator = animator;
        atEnd.trigger = "Done";
        var panel = g.AddComponent<VideoSlidesController>();
        panel.videoFrame = player;
        panel.title = Host.Child("Title", g.transform).AddComponent<TMPro.TextMeshProUGUI>();
        var setup = Host.Child("Setup", scene.transform).AddComponent<SetupVideoSlides>();
        setup.videoSlideController = panel;
        setup.slides = new[]
        {
            new SetupVideoSlides.VideoSlide { title = "store_buy_coins", video = "other.mp4", objective = scene.objectiveManager.objectives["bath"] },
            new SetupVideoSlides.VideoSlide { title = "store_buy_money", video = "bath.mp4" },
        };

        setup.Setup();
        // Play skips the first slide, whose bath objective is out of hours, and plays the second
        // slide's bath.mp4.
        panel.Play();
        Engine.Run(0.5f);
        Assert.Equal("Buy", panel.title.text);
        Assert.Equal("bath.mp4", player.m_strFileName);
        Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
        Engine.Run(2);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Ended"));
        // When the 2 s video ends, the panel is in "Ended" and TriggerAtVideoEnd has set "Done".
        Assert.True(animator.GetBool("Done"));

        BackStack.getBackStack().goBack();
        Engine.Run(0.2f);
        Assert.False(g.activeSelf);

        // A video scene, its video ended, has the scene manager load the next scene.
        Engine.Scenes["video"] = () =>
        {
            var root = Host.SceneRoot("video");
            root.gameObject.AddComponent<SwapWithMessage>().sceneName = Host.RoomScene;
            Host.Child("Video", root.transform).AddComponent<SwapAfterVideo>().GetComponent<MediaPlayerCtrl>().m_strFileName = "bath.mp4";
            root.gameObject.SetActive(true);
        };
        StartGame().loadScene("video");
        // Waits up to 8 s, which covers the 2 s video and loading, for the room scene to become
        // current.
        RunUntil(() => MySceneManager.getCurrent() != null && MySceneManager.getCurrent().sceneName == Host.RoomScene, 8);
    }
}
