/*
 * Plays the rocking-chair minigame and a general MinigameAction in a room built by hand.
 * RockingRoom connects the objective, the baby in its cradle, a coin TextMonitor, two inputs, the
 * chair prefab and the toy item, then runs 2.5 s. Tests insert the item, tilt the device with Rock
 * until a condition holds, and leave through the BackStack. They assert where the baby is
 * parented, its Animator flags, which inputs are enabled, the coin counts on the monitor, the
 * objective and the saved winCoins.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MinigameTests : GameTest
{
    /// <summary>
    /// These hold the room's pieces that RockingRoom creates, so each test can reach them.
    /// </summary>
    SwapScene scene;
    Objective objective;
    RockingChairAction action;
    TextMonitor monitor;
    ObjectViewerInfo item;
    Transform cradle, place;
    Character baby;
    InputObject kept, other;

    /// <summary>A room, shown: the rocking objective, a baby in its cradle, a coin counter (TextMesh), two inputs, and the
    /// rocking chair item in a toy slot; its chair prefab "rockingChair" has a front and a back coin at 0.75.</summary>
    void RockingRoom()
    {
        scene = Host.SceneRoot(Host.RoomScene);
        var root = scene.transform;
        scene.gameObject.AddComponent<InputStack>();
        var objectives = Host.Child("Objectives", root).AddComponent<ObjectiveManager>();
        scene.objectiveManager = objectives;
        objective = Host.Child("rocking", objectives.transform).AddComponent<Objective>();
        objective.objectiveName = "rocking";
        cradle = Host.Child("Cradle", root).transform;
        var b = Host.Child("Baby", cradle);
        b.AddComponent<Animator>();
        baby = b.AddComponent<Character>();
        kept = Host.Child("Back", root).AddComponent<InputObject>();
        other = Host.Child("Toy", root).AddComponent<InputObject>();

        var counter = Host.Child("Coins", root);
        counter.AddComponent<TextMesh>().fontSize = 20;
        counter.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Text")) };
        monitor = counter.AddComponent<TextMonitor>();
        // The counter's font grows from 20 to 30 over 0.2 s when it animates.
        monitor.startSize = 20;
        monitor.endSize = 30;
        monitor.animationTime = 0.2f;

        var chair = Engine.Prefab("rockingChair");
        var inGame = chair.AddComponent<RockingChairInGame>();
        // This value reaches the baby's Animator as its "rocker" integer, which the first test
        // asserts is 2.
        inGame.rocker = 2;
        inGame.babyPosition = Host.Child("Seat", chair.transform).transform;
        inGame.rockingAnimation = chair.AddComponent<Animation>();
        inGame.rockingAnimation.playAutomatically = false;
        // The 2 s clip must be played by code; a later test finds its state as "rock - Queued
        // Clone".
        inGame.rockingAnimation.clip = new AnimationClip { name = "rock", length = 2 };
        inGame.coins = new[] { true, false }.Select(front =>
        {
            var c = Host.Child(front ? "Front" : "Back", chair.transform).AddComponent<RockingChairCoin>();
            c.front = front;
            c.coinPosition = 0.75f;
            return c;
        }).ToArray();
        // Registering the prefab lets RockingChair find it by the name "rockingChair".
        Engine.Resources["rockingChair"] = chair;

        var g = Host.Child("Rocking", root);
        var play = g.AddComponent<PlayAnimation>();
        action = g.AddComponent<RockingChairAction>();
        action.fadeCamera = root.Find("Fade").GetComponent<FullscreenFade>();
        action.targetPosition = place = Host.Child("ChairPlace", root).transform;
        action.child = b.transform;
        action.objective = objective;
        action.coinMonitor = monitor;
        action.coinSound = g.AddComponent<AudioSource>();
        action.coinSound.clip = AudioClip.Create("coin", 4410, 1, 44100, false);
        action.playAnimation = play;
        // Only kept is listed, so during the game kept stays enabled and other is disabled.
        action.inputs = new[] { kept };
        action.coinsStartTime = 1;
        // Minimum and maximum are equal, so the timing is fixed: the first coin comes after 1 s,
        // with a 0.5 s wait between coins, and each coin lasts 10 s.
        action.coinsWaitTimeMin = action.coinsWaitTimeMax = 0.5f;
        action.coinsDurationTimeMin = action.coinsDurationTimeMax = 10;

        var slot = Host.Child("Slot", root);
        slot.AddComponent<ObjectOwner>().cathegory = ObjectViewerInfo.Cathegory.Toy;
        slot.AddComponent<SlotPositioningGames>();
        item = Host.Child("rockingChairItem", root).AddComponent<ObjectViewerInfo>();
        item.index = "rockingChairItem";
        item.cathegory = ObjectViewerInfo.Cathegory.Toy;
        item.gameObject.AddComponent<ConnectedPrefab>().prefab = Engine.Prefab("rockingChairIcon");
        var game = item.gameObject.AddComponent<RockingChair>();
        game.playAnimation = play;
        game.rockingChairAction = action;
        game.rockingChair = "rockingChair";
        // The scene is activated only after everything is connected; the 2.5 s run lets it settle
        // before a test starts.
        scene.gameObject.SetActive(true);
        Engine.Run(2.5f);
    }

    /// <summary>Tilts the device one way, then the other, every 3 s (the chair's swing), until done (or for maxSeconds).</summary>
    static void Rock(Func<bool> done, float maxSeconds = 40)
    {
        // The tilt alternates every 3 s: floor(Time.time / 3) even gives x = -1 and odd gives +1.
        // At t = 4.5, 4.5 / 3 = 1 is odd, so x = +1. The loop stops when done() is true or
        // maxSeconds have passed.
        float end = Time.time + maxSeconds;
        while (!done() && Time.time < end)
        {
            Engine.SetAcceleration(new Vector3((int)(Time.time / 3) % 2 == 0 ? -1 : 1, 0, -1));
            Engine.Frame();
        }
    }

    /// <summary>
    /// The scene's "objects" data, where finishing the game stores the coins won.
    /// </summary>
    ObjectsData Objects { get { return (ObjectsData)scene.data["objects"].data; } }

    [Fact]
    public void RockingByTiltCollectsTheCoinsAndTheStopSavesThem()
    {
        RockingRoom();
        // 2.2 s after insert, the chair sits under ChairPlace, and the baby sits in its seat with
        // the rocking flags set.
        item.insert(true);
        Engine.Run(2.2f);
        var chair = place.GetComponentInChildren<RockingChairInGame>();
        Assert.Same(chair.babyPosition, baby.transform.parent);
        Assert.True(baby.GetComponent<Animator>().GetBool("rocking"));
        Assert.Equal(2, baby.GetComponent<Animator>().GetInteger("rocker"));
        Assert.True(kept.enabled, "kept"); Assert.False(other.enabled, "other");
        Assert.EndsWith("0 / 2", monitor.GetComponent<TextMesh>().text);

        // Collecting both coins finishes the objective, makes extraPoints 2 and hides both coins;
        // one more frame updates the counter to "2 / 2".
        Rock(() => objective.done);
        Assert.True(objective.done);
        Assert.Equal(2, monitor.extraPoints);
        Assert.All(chair.coins, c => Assert.False(c.gameObject.activeSelf));
        Engine.Frame();
        Assert.EndsWith("2 / 2", monitor.GetComponent<TextMesh>().text);

        // Going back ends the game. The baby returns to the cradle, the chair is destroyed, other
        // is enabled again, and the 2 coins are saved both in ObjectsData and under
        // "objects.winCoins".
        BackStack.getBackStack().goBack();
        Engine.Run(2.2f);
        Assert.Same(cradle, baby.transform.parent);
        Assert.False(baby.GetComponent<Animator>().GetBool("rocking"));
        Assert.True(chair == null && other.enabled);
        Assert.Equal(2, Objects.winCoins);
        Assert.Equal(2, PlayerPrefs.GetInt("objects.winCoins"));
        Assert.EndsWith(" 2", monitor.GetComponent<TextMesh>().text);
    }

    [Fact]
    public void LeavingEarlyStopsTheChairAtOnceAndKeepsNoCoinsAndADoneObjectiveCountsNone()
    {
        RockingRoom();
        item.insert(true);
        Engine.Run(2.2f);
        var rock = place.GetComponentInChildren<Animation>()["rock - Queued Clone"];
        // After one coin, going back freezes the queued rock state at once, so its normalizedTime
        // is the same 0.9 s later.
        Rock(() => monitor.extraPoints == 1);
        Assert.Equal(1, monitor.extraPoints);
        BackStack.getBackStack().goBack();
        float frozen = rock.normalizedTime;
        Engine.Run(0.9f);
        Assert.Equal(frozen, rock.normalizedTime);
        Engine.Run(1.3f);
        // Leaving early keeps nothing: the objective is not done, winCoins and extraPoints are 0,
        // and the monitor is not in alternativeMode.
        Assert.False(objective.done);
        Assert.Equal(0, Objects.winCoins);
        Assert.Equal(0, monitor.extraPoints);
        Assert.False(monitor.alternativeMode);

        objective.done = true;
        // Replayed with the objective already done, 20 s of rocking collects nothing: the coins
        // stay active and extraPoints stays 0.
        item.insert(true);
        Engine.Run(2.2f);
        Assert.False(monitor.alternativeMode);
        var chair = place.GetComponentInChildren<RockingChairInGame>();
        Rock(() => false, 20);
        Assert.True(objective.done && chair.coins.All(c => c.gameObject.activeSelf));
        Assert.Equal(0, monitor.extraPoints);
    }

    [Fact]
    public void MinigameModeKeepsTheListedInputsAndCollapsesTheBarsUntilBack()
    {
        RockingRoom();
        var bar = Host.Child("Bar", scene.transform).AddComponent<BarDragInfo>();
        var help = Host.Child("Help", scene.transform).AddComponent<HelpAction>();
        var g = Host.Child("Minigame", scene.transform);
        var use = g.AddComponent<PlayAnimationUse>();
        var minigame = g.AddComponent<MinigameAction>();
        minigame.child = cradle;
        minigame.fadeCamera = scene.transform.Find("Fade").GetComponent<FullscreenFade>();
        minigame.bars = new[] { bar };
        minigame.helpAction = help;
        // Only kept stays enabled while the minigame runs; bars lists the Bar to collapse, and
        // helpAction is the help to turn off.
        minigame.inputActives = new[] { kept };
        int started = 0, stopped = 0;
        minigame.onStart.AddListener(() => started++);
        minigame.onStop.AddListener(() => stopped++);
        Engine.Frame();

        // Using the action starts the minigame; 0.5 s later kept is on and other is off.
        use.act();
        Engine.Run(0.5f);
        Assert.True(kept.enabled && !other.enabled);
        // After the first back the minigame is still running: started once, the bar collapsed to
        // 0, help off, other still disabled and no fade left.
        BackStack.getBackStack().goBack();
        Engine.Run(2);
        Assert.Equal(0, bar.expansion);
        Assert.True(started == 1 && !help.actived && !other.enabled);
        Assert.Equal(0, minigame.fadeCamera.factor);

        // The second back stops it: the bar opens to 1, help returns, other and kept are both
        // enabled, and onStop has fired once.
        BackStack.getBackStack().goBack();
        Engine.Run(2.2f);
        Assert.Equal(1, bar.expansion);
        Assert.True(stopped == 1 && help.actived && other.enabled && kept.enabled);
        Assert.Equal(0, minigame.fadeCamera.factor);
    }
}
