/*
 * Drives the talk button through a built room scene with scripted touches and microphone input.
 * The tests check recording, which way the recording plays back, the baby's reaction, the saved
 * talking ability, the talk objective and the premium cap. Room must run first in every test: it
 * starts the game, sets the ability, loads the room and waits for the button. After that, Press,
 * Release and Hold touch the button's centre, and Engine.Run advances time.
 */
using System;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class TalkTests : GameTest
{
    /// <summary>
    /// Product id given to the shop entry in the constructor and marked owned in the premium test.
    /// </summary>
    const string Gold = "com.baby.gold";
    Talk talk;
    Character baby;

    /// <summary>The shop sells a non-consumable product, which makes the player premium.</summary>
    public TalkTests()
    {
        // The entry hangs under the shop resource's transform with this id, so that restoring
        // purchases in the premium test has a product to match.
        var gold = Host.Child("gold", ((GameObject)Engine.Resources["shop"]).transform).AddComponent<ShopEntry>();
        gold.index = "gold";
        gold.androidId = Gold;
    }

    /// <summary>
    /// Goes through the current scene on every call, so it reflects whatever scene StartGame or the
    /// room load made current.
    /// </summary>
    static BabyData Data() { return (BabyData)MySceneManager.getCurrent().data["baby"].data; }

    /// <summary>
    /// The room: the day's "talk" objective, the baby and the talk button in the screen's corner,
    /// whose startRecording starts the microphone as the scene wires it.
    /// </summary>
    void Room(int ability, float startingPercentage)
    {
        StartGame();
        Data().talkingAbility = ability;
        Data().change();
        // Replaces how the room scene is built, so the load below creates exactly these objects;
        // talk and baby are assigned only inside this builder.
        Engine.Scenes[Host.RoomScene] = () =>
        {
            var scene = Host.SceneRoot(Host.RoomScene);
            var content = scene.transform.Find("Content");
            scene.objectiveManager = Host.Child("Objectives", content).AddComponent<ObjectiveManager>();
            Host.Child("Talk", scene.objectiveManager.transform).AddComponent<Objective>().objectiveName = "talk";
            baby = Host.Child("Baby", content).AddComponent<Animator>().gameObject.AddComponent<Character>();
            talk = Host.Child("TalkButton", content).AddComponent<Talk>();
            // The 100x100 drop area contains (50, 50), the point every Press and Release touches.
            talk.gameObject.AddComponent<DropAreaRect>().rect = new Rect(0, 0, 100, 100);
            talk.babyReference = content;
            talk.startingPercentage = startingPercentage;
            talk.audioSourcePlayback = Host.Child("Playback", talk.transform).AddComponent<AudioSource>();
            talk.box = Host.Child("Box", content).AddComponent<TextBoxShower>();
            // Starts hidden so the capped test can see the refusal show it.
            talk.box.gameObject.SetActive(false);
            talk.startRecording.AddListener(talk.AudioPlay);
            scene.gameObject.SetActive(true);
        };
        MySceneManager.getManager().loadScene(Host.RoomScene);
        // Runs frames until the builder has run and the button is enabled.
        RunUntil(() => talk != null && talk.isActiveAndEnabled);
        // The button takes a press once it has faded in.
        Engine.Run(talk.timeShow);
    }

    /// <summary>Presses the button and keeps it pressed for the seconds given.</summary>
    static void Press(float seconds)
    {
        // Began lasts one frame, then Stationary keeps the finger down while time runs.
        Engine.SetTouches(new Touch(0, new Vector2(50, 50), TouchPhase.Began));
        Engine.Frame();
        Engine.SetTouches(new Touch(0, new Vector2(50, 50), TouchPhase.Stationary));
        Engine.Run(seconds);
    }

    static void Release()
    {
        Engine.SetTouches(new Touch(0, new Vector2(50, 50), TouchPhase.Ended));
        Engine.Frame();
        // Clearing the touches leaves the following frames with no finger down.
        Engine.SetTouches();
    }

    static void Hold(float seconds) { Press(seconds); Release(); }

    Objective Objective() { return MySceneManager.getCurrent().objectiveManager.objectives["talk"]; }

    [Fact]
    public void HoldingTheButtonRecordsAndTheBabyRepeatsItForwards()
    {
        Room(0, 1);
        // Two seconds of a sine at 44100 samples per second, more than the 1.5 s press can use.
        var voice = Enumerable.Range(0, 88200).Select(i => (float)Math.Sin(i * 0.05)).ToArray();
        Microphone.SetInput(voice);
        Press(1.5f);
        Assert.True(Microphone.IsRecording(null));
        // The listener is muted while recording and set back to 1 on release.
        Assert.Equal(0f, AudioListener.volume);
        Release();

        var source = talk.GetComponent<AudioSource>();
        // Only the first 44100 samples, one second, are compared with the input.
        var heard = new float[44100];
        source.clip.GetData(heard, 0);
        Assert.Equal(voice.Take(44100), heard);
        Assert.False(Microphone.IsRecording(null));
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(source.isPlaying && source.pitch == 1);

        // The baby starts talking about two seconds after release; startingPercentage 1 makes the
        // talk right, which raises the saved ability from 0 to 1.
        Engine.Run(2.1f);
        Assert.True(baby.state.talk && baby.state.talkRight && baby.GetComponent<Animator>().GetBool("talk"));
        Assert.Equal(1, baby.blockCry);
        Engine.Run(1.5f);
        Assert.False(baby.state.talk);
        Assert.Equal(0, baby.blockCry + baby.blockSleep);
        Assert.Equal(1, PlayerPrefs.GetInt("baby.talkingAbility"));
        Assert.True(Objective().done);
    }

    [Fact]
    public void ReversedOrHinderedTalkDoesNotCount()
    {
        // startingPercentage 0 plays the recording reversed: pitch -1, starting near the clip's
        // end, about 44100 samples for a one-second hold.
        Room(0, 0);
        Hold(1);
        var source = talk.GetComponent<AudioSource>();
        Assert.Equal(-1f, source.pitch);
        Assert.InRange(source.timeSamples, 44100, 44100 * 1.1);
        Engine.Run(2.1f);
        Assert.True(baby.state.talk && !baby.state.talkRight);
        Engine.Run(1.5f);
        Assert.Equal(0, Data().talkingAbility);
        Assert.False(Objective().done);

        Hold(1);
        Engine.Run(2.1f);
        Assert.True(baby.state.talk);
        // A pacifier stops the talk within one frame, and a hold during it plays nothing and
        // leaves the baby quiet with no cry block.
        baby.state = new CharacterBase.State { talk = true, pacifier = true };
        Engine.Frame();
        Assert.False(baby.state.talk);
        Hold(1);
        Assert.False(source.isPlaying);
        Engine.Run(4);
        Assert.False(baby.state.talk);
        Assert.Equal(0, baby.blockCry);

        // With no microphone input, the listener volume is still restored after the hold.
        Microphone.SetInput(null);
        Hold(1);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void WithoutPremiumTheAbilityStopsAtFifteenUntilTheShopRestoresPremium()
    {
        // At 15 without premium the cap shows, and a hold only opens the text box: no clip, no
        // recording.
        Room(15, 1);
        talk.CalculateTalking();
        Assert.Equal("Yes", InternationalizationNamedParameter.getValue("talkingCapped"));
        Hold(1);
        Assert.True(talk.box.gameObject.activeSelf);
        Assert.Null(talk.audioSourcePlayback.clip);
        Assert.False(Microphone.IsRecording(null));

        IAP.markOwnedForTest(Gold);
        var scene = MySceneManager.getCurrent();
        bool restored = false;
        // Restoring purchases runs as a coroutine on the scene, and the callback's flag ends the
        // wait.
        scene.StartCoroutine(scene.Shop.retrievePurchases(ok => restored = ok));
        RunUntil(() => restored);
        talk.CalculateTalking();
        Assert.Equal("No", InternationalizationNamedParameter.getValue("talkingCapped"));

        // Without the cap, the same right talk raises the ability from 15 to 16.
        Hold(1);
        Engine.Run(3.5f);
        Assert.Equal(16, PlayerPrefs.GetInt("baby.talkingAbility"));
        Assert.True(Objective().done);
    }
}
