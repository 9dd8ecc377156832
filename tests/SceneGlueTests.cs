/*
 * Checks small scene components that link engine events to game actions: tag-filtered trigger
 * zones, animator state behaviours that send messages, play sounds or destroy their object, audio
 * end notifications, string tests, random child selection, platform disabling, and returning to a
 * parent automaton. Each test builds its objects in code, advances simulated time with
 * Engine.Frame or Engine.Run, and counts UnityEvent invocations to see what fired and when.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SceneGlueTests : GameTest
{
    /// <summary>
    /// Every box gets a collider so it can touch the trigger zone; the default tag, Untagged,
    /// matches no filter used here.
    /// </summary>
    static GameObject Box(string name, Vector3 position, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = position;
        g.AddComponent<BoxCollider>();
        return g;
    }

    [Fact]
    public void EnterTriggerActsOnlyForItsTag()
    {
        var zone = Box("zone", Vector3.zero);
        // A kinematic trigger raises enter events on overlap without pushing the boxes away.
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<Rigidbody>().isKinematic = true;
        var door = new GameObject("door");
        door.SetActive(false);
        var activate = zone.AddComponent<ActivateWhenEntering>();
        activate.tagName = "Player";
        activate.objectToActivate = door;
        activate.time = 0.5f;
        int fired = 0, any = 0;
        var action = zone.AddComponent<ActionWhenEntering>();
        action.tagName = "Player";
        action.action.AddListener(() => fired++);
        // This second component has no tagName, so it reacts to any entering object, which is why
        // the untagged ball counts once here and never for fired.
        zone.AddComponent<ActionWhenEntering>().action.AddListener(() => any++);
        var lamp = new GameObject("lamp").AddComponent<Animator>();
        var set = zone.AddComponent<SetFloatParameterWhenEntering>();
        set.animator = lamp;
        set.tagName = "Player";
        set.parameterName = "on";
        set.parameterValue = 1;

        // Both boxes are unit cubes, so at x = 0.5 the ball overlaps the zone at the origin.
        Box("ball", new Vector3(0.5f, 0, 0));
        Engine.Frame();
        Assert.Equal(0, fired);
        Assert.Equal(1, any);

        // After 0.3 s the action and the animator parameter have already taken effect, but the
        // door waits out its 0.5 s delay and is active only after the second 0.3 s step, at 0.6 s.
        Box("player", new Vector3(-0.5f, 0, 0), "Player");
        Engine.Run(0.3f);
        Assert.Equal(1, fired);
        Assert.Equal(1, lamp.GetFloat("on"));
        Assert.False(door.activeSelf);
        Engine.Run(0.3f);
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void StateBehavioursSendMessagesAndDestroyAfterExit()
    {
        var baby = new GameObject("baby");
        int calls = 0;
        baby.AddComponent<TriggableEvent>().onTrigger.AddListener(() => calls++);
        var animator = baby.AddComponent<Animator>();
        var c = new RuntimeAnimatorController();
        // The same message on entering and exiting makes the TriggableEvent count each transition:
        // 1 after the first frame enters Idle, 2 after Leave exits it.
        var send = new SendMessageInBehaviour { messageOnEntering = "EventTrigger", messageOnExiting = "EventTrigger" };
        c.AddState("Idle", 1, false, send, new DestroyAfter { timeForDestroy = 1 });
        c.AddState("Gone");
        c.AddTransition("Idle", "Gone", "Leave");
        animator.runtimeAnimatorController = c;

        Engine.Frame();
        Assert.Equal(1, calls);
        animator.SetTrigger("Leave");
        Engine.Frame();
        Assert.Equal(2, calls);
        // Leaving the state sets the animator speed to 0 and starts the one-second DestroyAfter
        // countdown: the object still exists at 0.9 s and is gone by 1.1 s.
        Assert.Equal(0f, animator.speed);
        Engine.Run(0.9f);
        // These comparisons use Unity's overloaded equality, which reports a destroyed object as
        // null.
        Assert.True(baby != null);
        Engine.Run(0.2f);
        Assert.True(baby == null);
    }

    [Fact]
    public void StateSoundIsPlayedByNameAndItsEndIsReported()
    {
        var radio = new GameObject("radio");
        radio.SetActive(false);
        var source = radio.AddComponent<AudioSource>();
        var song = AudioClip.Create("song", 44100, 1, 44100, false);
        // One PlayAudioClip per clip is added, so the state behaviour must pick by clipName. At
        // 44100 Hz the song's 44100 samples last one second and the cry three seconds.
        foreach (var clip in new[] { song, AudioClip.Create("cry", 3 * 44100, 1, 44100, false) })
        {
            var player = radio.AddComponent<PlayAudioClip>();
            player.clipName = clip.name;
            player.audioClip = clip;
        }
        int ended = 0;
        radio.AddComponent<WhenAudioFinish>().audioFinished.AddListener(() => ended++);
        var c = new RuntimeAnimatorController();
        c.AddState("Sing", 5, false, new PlayAudioClipBehaviour { clipName = "song" });
        radio.AddComponent<Animator>().runtimeAnimatorController = c;
        radio.SetActive(true);

        Engine.Frame();
        Assert.True(source.isPlaying);
        Assert.Same(song, source.clip);
        // ended is already 1 after the first frame and rises to 2 only between 0.9 s and 1.1 s,
        // when the one-second song ends.
        Assert.Equal(1, ended);
        Engine.Run(0.9f);
        Assert.Equal(1, ended);
        Engine.Run(0.2f);
        Assert.Equal(2, ended);
    }

    [Fact]
    public void WhenAudioFinishWaitsForASoundPlayingOnAwake()
    {
        var voice = new GameObject("voice");
        voice.SetActive(false);
        // The clip set before activation plays on awake; the finish event stays silent at 0.5 s
        // and fires once by 1.1 s, after the one-second clip.
        voice.AddComponent<AudioSource>().clip = AudioClip.Create("hello", 44100, 1, 44100, false);
        int ended = 0;
        voice.AddComponent<WhenAudioFinish>().audioFinished.AddListener(() => ended++);
        voice.SetActive(true);
        Engine.Run(0.5f);
        Assert.Equal(0, ended);
        Engine.Run(0.6f);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void TestStringChoosesItsEvent()
    {
        var test = new GameObject("name").AddComponent<TestString>();
        int empty = 0, full = 0;
        test.onEmpty.AddListener(() => empty++);
        test.onNonEmpty.AddListener(() => full++);
        var edited = new UnityEvent<string>();
        // Test accepts the string from a UnityEvent<string>: a non-empty value fires onNonEmpty
        // and null fires onEmpty.
        edited.AddListener(test.Test);

        edited.Invoke("Anna");
        edited.Invoke(null);
        Assert.Equal(1, full);
        Assert.Equal(1, empty);
        // The parameterless overload tests currentString instead.
        test.currentString = "Bob";
        test.Test();
        Assert.Equal(2, full);
    }

    [Fact]
    public void ShowRandomKeepsTheGivenNumberOfChildren()
    {
        var toys = new GameObject("toys");
        toys.SetActive(false);
        for (int i = 0; i < 5; i++) Host.Child("toy" + i, toys.transform).SetActive(false);
        toys.AddComponent<ShowRandom>().numberOfObjects = 3;
        toys.SetActive(true);
        Engine.Frame();
        // Exactly three children remain and all are active, so ShowRandom removes the other two
        // instead of hiding them.
        Assert.Equal(3, toys.transform.childCount);
        Assert.All(toys.transform.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
    }

    [Fact]
    public void DisableOnPlatformActsOnlyOnItsDevice()
    {
        // On iPhone only the IOS component disables its object; the Android one leaves its object
        // active.
        Application.platform = RuntimePlatform.IPhonePlayer;
        var android = new GameObject("android");
        android.AddComponent<DisableOnPlatform>().platform = DisableOnPlatform.Platform.Android;
        var ios = new GameObject("ios");
        ios.AddComponent<DisableOnPlatform>().platform = DisableOnPlatform.Platform.IOS;
        Engine.Frame();
        Assert.True(android.activeSelf);
        Assert.False(ios.activeSelf);
    }

    /// <summary>
    /// Counts OnEnter calls so the test can tell a fresh entry from a restore.
    /// </summary>
    class Counted : AutomataState
    {
        public int entered;
        public Counted(Automata automata) : base(automata) { }
        protected override void OnEnter() { entered++; }
    }

    [Fact]
    public void RestoreGoesBackToTheParentWithoutRestartingIt()
    {
        Automata main = new Automata(), inner = new Automata();
        var first = new Counted(inner);
        var parent = new ParentAutomata(main, inner, first);
        main.setState(parent);
        Assert.Equal(1, first.entered);
        // Restoring returns to the parent without entering its first state again; setting the
        // parent directly afterwards enters it a second time.
        main.setState(new RestoreStateAutomata(main, parent));
        Assert.Equal(1, first.entered);
        main.setState(parent);
        Assert.Equal(2, first.entered);
    }
}
