/*
 * Tests touch and key input through the test engine, with each test asserting the scene change,
 * fade or enabled state that results. Helpers place a button at the middle of the screen and feed
 * one touch phase per frame. Most tests start the game first, so MySceneManager.getCurrent() has a
 * scene to hold the button. After each gesture the touches are cleared, so later frames see no
 * finger.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : GameTest
{
    /// <summary>
    /// The point every touch hits: it lies inside the 100-px button that ScreenButton places at
    /// 0.5, 0.5.
    /// </summary>
    static readonly Vector2 center = new Vector2(640, 360);

    /// <summary>A PushableGUI button loading the room, in the middle of the screen.</summary>
    static void Button(SwapScene scene)
    {
        // The button is 100 px wide at the middle, so a touch at center lands on it and one 300 px
        // to the right is outside it.
        var g = ScreenButton("Play", scene.transform, 0.5f, 0.5f, 100);
        g.AddComponent<PushableGUI>();
        g.AddComponent<LoadScene>().sceneName = Host.RoomScene;
        g.SetActive(true);
    }

    static void Touch(Vector2 position, TouchPhase phase)
    {
        // Finger id 0 is set and one frame is run, so each phase is seen in its own frame; Began
        // and then Ended make a tap.
        Engine.SetTouches(new Touch(0, position, phase));
        Engine.Frame();
    }

    [Fact]
    public void TapOnButtonLoadsItsScene()
    {
        StartGame();
        Button(MySceneManager.getCurrent());
        Touch(center, TouchPhase.Began);
        Touch(center, TouchPhase.Ended);
        // Clearing the touches keeps the frames that RunUntil steps from seeing a finger still
        // down; RunUntil waits at most 3.
        Engine.SetTouches();
        // The null check covers frames in which getCurrent() returns no scene while the room is
        // loading.
        RunUntil(() => MySceneManager.getCurrent() != null && MySceneManager.getCurrent().sceneName == Host.RoomScene, 3);
    }

    [Fact]
    public void DragEndingOutsideDoesNotSelect()
    {
        StartGame();
        Button(MySceneManager.getCurrent());
        Touch(center, TouchPhase.Began);
        // A 30 px move stays within the button's half-width of 50, but the 300 px move leaves it,
        // so lifting the finger there must not run LoadScene. Three seconds later the first scene
        // is still current.
        Touch(center + new Vector2(30, 0), TouchPhase.Moved);
        Touch(center + new Vector2(300, 0), TouchPhase.Moved);
        Touch(center + new Vector2(300, 0), TouchPhase.Ended);
        Engine.SetTouches();
        Engine.Run(3);
        Assert.Equal(Host.FirstScene, MySceneManager.getCurrent().sceneName);
    }

    [Fact]
    public void SelfSufficientButtonFadesThroughTouchesAndReactivation()
    {
        StartGame();
        var g = ScreenButton("Play", MySceneManager.getCurrent().transform, 0.5f, 0.5f, 100);
        var push = g.AddComponent<PushableGUI>();
        push.selfSufficient = true;
        g.SetActive(true);
        // A tap while it fades in leaves the fade to finish.
        Touch(center, TouchPhase.Began);
        Touch(center, TouchPhase.Ended);
        Engine.SetTouches();
        // The 1.5 s covers the rest of the fade-in, so alpha reaches 1 even though the tap came in
        // the middle of it.
        Engine.Run(1.5f);
        Assert.Equal(1, push.alpha);

        // Deactivated and back, it still fades out when disabled.
        g.SetActive(false);
        g.SetActive(true);
        // The fade-out is started by disabling the component, not the object; 1.5 s later alpha is
        // 0 and the component stays disabled.
        push.enabled = false;
        Engine.Run(1.5f);
        Assert.Equal(0, push.alpha);
        Assert.False(push.enabled);
    }

    [Fact]
    public void EscapeGoesBackToBackableObject()
    {
        StartGame();
        var scene = MySceneManager.getCurrent();
        var panel = Host.Child("Panel", scene.transform).AddComponent<BackableObject>();
        var back = Host.Child("Back", scene.transform);
        // The Back button's click calls goBack on the BackStack, and TriggerButtonWithKey lets a
        // key press that button.
        back.AddComponent<Button>().onClick.AddListener(() => BackStack.getBackStack().goBack());
        back.AddComponent<TriggerButtonWithKey>();
        // One frame lets the components start before any key is down, and the panel is still
        // enabled after it.
        Engine.Frame();
        Assert.True(panel.enabled);

        // Holding Escape for one frame presses Back, which turns the BackableObject off; calling
        // back() on it again then returns false.
        Engine.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.False(panel.enabled);
        Assert.False(panel.back());
    }

    [Fact]
    public void InputManagerSwitchesProfiles()
    {
        var g = new GameObject("input");
        // The holder stays inactive until every field of the InputManager and both InputProfiles
        // is set, so they wake only when they are complete.
        g.SetActive(false);
        var room = new GameObject("room").AddComponent<InputObject>();
        var game = new GameObject("game").AddComponent<InputObject>();
        game.enabled = false;
        var left = new GameObject("left").AddComponent<BarDragInfo>();
        var right = new GameObject("right").AddComponent<BarDragInfo>();
        // Bottle and Rattle are children of the left bar, and the minigame profile lists the
        // ButtonDragInput on each of them for its left bar.
        var bottle = Host.Child("Bottle", left.transform).AddComponent<InputObject>();
        var rattle = Host.Child("Rattle", left.transform).AddComponent<InputObject>();
        var manager = g.AddComponent<InputManager>();
        var standard = g.AddComponent<InputProfile>();
        standard.behavioursToEnable = new MonoBehaviour[] { room };
        var minigame = g.AddComponent<InputProfile>();
        minigame.profileType = InputManager.Type.Minigame;
        minigame.behavioursToEnable = new MonoBehaviour[] { game };
        minigame.behavioursToDisable = new MonoBehaviour[] { room };
        minigame.buttonsToEnableLeft = new[] { bottle.gameObject.AddComponent<ButtonDragInput>() };
        minigame.buttonsToDisableLeft = new[] { rattle.gameObject.AddComponent<ButtonDragInput>() };
        foreach (var p in new[] { standard, minigame }) { p.barLeft = left; p.barRight = right; }
        g.SetActive(true);
        Engine.Frame();

        // Standard and then Minigame are pushed. Minigame enables game and bottle and disables
        // room and rattle; removeLast returns to Standard, which enables room again while game
        // stays off.
        manager.addToStack(InputManager.Type.Standard);
        manager.addToStack(InputManager.Type.Minigame);
        Assert.True(game.enabled && bottle.enabled);
        Assert.False(room.enabled || rattle.enabled);

        manager.removeLast();
        Assert.False(game.enabled);
        Assert.True(room.enabled);
    }
}
