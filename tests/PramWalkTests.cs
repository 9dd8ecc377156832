/*
 * Tests the pram walk. The tests choose a pram and a place through two viewers, then in the park
 * check that tilt drives the pram, a bench hit costs a coin and a coin counts at its animation
 * event. They also check the countdown end results and zones that brake, cost coins or stop cars.
 * Begin registers BuildPark for the park scene, so each load builds a fresh park, and Walk sets
 * the static pram id, loads the park and waits for the MovePram. The fields seconds, finished,
 * counter and countdown are shared between BuildPark and the test bodies.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class PramWalkTests : GameTest
{
    /// <summary>
    /// Scene names used both as keys in Engine.Scenes and for loading.
    /// </summary>
    const string Select = "passeggini", Park = "parco";
    static readonly Vector2 center = new Vector2(640, 360);
    /// <summary>
    /// seconds is read when BuildPark runs, so a test may change it before Walk; finished counts
    /// timeFinished calls.
    /// </summary>
    int seconds = 120, finished;
    TMP_Text counter;
    Countdown countdown;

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

    static TMP_Text Text(string name, Transform parent) { return Host.Child(name, parent).AddComponent<TextMeshProUGUI>(); }

    static Camera Camera(Transform parent)
    {
        var camera = MainCamera(parent);
        camera.transform.position = new Vector3(0, 2, -10);
        return camera;
    }

    /// <summary>A viewer opened by a button at x (screen fraction) over items named by their indexes.</summary>
    static ObjectViewer Viewer(Transform parent, Camera camera, float x, params string[] indexes)
    {
        var viewer = ViewerButton("Viewer", parent, x, 0.1f, camera, parent, indexes);
        foreach (var item in viewer.GetComponent<ReorderableListBoxCollider>().list)
            item.gameObject.AddComponent<ObjectViewerInfo>().index = item.name;
        viewer.gameObject.SetActive(true);
        return viewer;
    }

    static MovePram PramPrefab(string id, int number, Baby baby)
    {
        var g = Engine.Prefab(id);
        g.tag = "Pram";
        g.AddComponent<BoxCollider>();
        var pram = g.AddComponent<MovePram>();
        // The pram starts disabled; the wheel both drives and brakes, with torque 5 forward and
        // torqueBack 3, which shows as -3 when tilted back.
        pram.enabled = false;
        pram.baby = baby;
        pram.babyTarget = Host.Child("Seat", g.transform).transform;
        pram.pramIdNumber = number;
        pram.torque = 5;
        pram.torqueBack = 3;
        pram.wheels.Add(new Wheel { collider = Host.Child("Wheel", g.transform).AddComponent<WheelCollider>(), motor = true, braking = true });
        return pram;
    }

    /// <summary>The park: two prams, a bench at z 2 that sounds, a coin at z 4, the coin counter, the countdown.</summary>
    void BuildPark()
    {
        var scene = Host.SceneRoot(Park);
        var c = scene.transform.Find("Content");
        Camera(c);
        var baby = Engine.Prefab("baby").AddComponent<Animator>().gameObject.AddComponent<Baby>();
        baby.baseSkeleton = Host.Child("Body", baby.transform).AddComponent<SkinnedMeshRenderer>();
        baby.bodyTextures = baby.eyeColors = baby.maleHairTexture = baby.femaleHairTexture = new Texture[] { new Texture2D(1, 1) };
        baby.defaultMaleHairModel = baby.defaultFemaleHairModel = Engine.Prefab("hair");
        baby.grow = false;
        Host.Child("Prams", c).AddComponent<GeneratePram>().prams = new[] { PramPrefab("red", 1, baby), PramPrefab("blue", 2, baby) };

        // The bench is a solid collider in the pram's path at z 2, so the pram hits it rather than
        // passing through.
        var bench = Zone("Bench", c, new Vector3(0, 0, 2), false);
        bench.AddComponent<AudioSource>().clip = AudioClip.Create("hit", 44100, 1, 44100, false);
        bench.AddComponent<PlaySoundWhenEntering>().tagName = "Pram";

        var coin = Zone("Coin", c, new Vector3(0, 0, 4));
        Host.Child("Mesh", coin.transform).AddComponent<MeshRenderer>();
        var clip = new AnimationClip { name = "Collected", length = 1 };
        // IncrementElement at half a second counts the coin, and DestroyElement at the one-second
        // end removes it.
        clip.events = new[] { new AnimationEvent { functionName = "IncrementElement", time = 0.5f }, new AnimationEvent { functionName = "DestroyElement", time = 1 } };
        var controller = new RuntimeAnimatorController();
        controller.AddState("Idle");
        controller.AddState("Collected", clip);
        // Idle moves to Collected on the "Collected" parameter, which picking up the coin is
        // expected to set.
        controller.AddTransition("Idle", "Collected", "Collected");
        coin.AddComponent<Animator>().runtimeAnimatorController = controller;
        coin.AddComponent<Collect>();

        var coins = Host.Child("Coins", c).AddComponent<Animator>().gameObject.AddComponent<ChangeCollectedObject>();
        coins.collectReference = Host.Child("Target", coins.transform).AddComponent<RectTransform>();
        coins.formatString = "{0}";
        counter = Text("Text", coins.transform);

        countdown = Host.Child("Countdown", c).AddComponent<Countdown>();
        countdown.seconds = seconds;
        countdown.text = Text("Time", countdown.transform);
        countdown.coins = Text("Coins", countdown.transform);
        countdown.gifts = Text("Gifts", countdown.transform);
        countdown.parentPoints = Text("Points", countdown.transform);
        countdown.timeFinished.AddListener(() => finished++);
        scene.gameObject.SetActive(true);
    }

    void Begin()
    {
        StartGame();
        Engine.Scenes[Park] = BuildPark;
        // These statics outlive a test, so they are zeroed before each one.
        Collect.gifts = Collect.parentPoints = 0;
    }

    static MovePram Loaded()
    {
        RunUntil(() => Object.FindObjectOfType<MovePram>() != null);
        // One frame after the pram appears lets its components start before the test reads them.
        Engine.Frame();
        return Object.FindObjectOfType<MovePram>();
    }

    MovePram Walk(string pram)
    {
        Begin();
        GeneratePram.pram = pram;
        MySceneManager.getManager().loadScene(Park);
        return Loaded();
    }

    static GameObject Zone(string name, Transform parent, Vector3 position, bool trigger = true)
    {
        var g = Host.Child(name, parent);
        // The tag equals the name, so scripts that filter by tag, such as the bench's "Pram", can
        // tell the zones apart.
        g.tag = name;
        g.transform.position = position;
        g.AddComponent<BoxCollider>().isTrigger = trigger;
        return g;
    }

    [Fact]
    public void ChoosingAPramAndAPlaceLoadsThePlaceWithThatPramAndTheBaby()
    {
        Begin();
        SelectPram select = null;
        Engine.Scenes[Select] = () =>
        {
            var scene = Host.SceneRoot(Select);
            var c = scene.transform.Find("Content");
            var camera = Camera(c);
            select = Host.Child("Select", c).AddComponent<SelectPram>();
            select.pramSelector = Viewer(c, camera, 0.1f, "red", "blue");
            select.outdoorSelector = Viewer(c, camera, 0.9f, Park, "city");
            scene.gameObject.SetActive(true);
        };
        var buggy = Host.Child("Buggy", MySceneManager.getCurrent().transform).AddComponent<BuggyMover>();
        buggy.sceneName = Select;
        buggy.gameObject.AddComponent<LoadSceneBuggy>().buggyMover = buggy;
        buggy.SendMessage("ActionSelected");
        Engine.Run(0.5f);
        // Half a second moves the buggy about half a unit in z before the select scene loads.
        Assert.InRange(buggy.transform.position.z, 0.4f, 0.6f);
        RunUntil(() => select != null && select.isActiveAndEnabled);
        Engine.Run(1);

        Touch(new Vector2(128, 72), new Vector2(128, 72));
        // The first tap opens the pram viewer; the rightward swipe moves from red to blue, and the
        // centre tap closes it, choosing blue.
        Touch(center, center + new Vector2(150, 0), center + new Vector2(300, 0));
        Touch(center, center);
        // The place viewer sits at 0.9 across the screen; closing at once keeps its first item,
        // the park.
        Touch(new Vector2(1152, 72), new Vector2(1152, 72));
        Touch(center, center);
        select.Play();
        var pram = Loaded();
        Assert.Equal("blue(Clone)", pram.name);
        // The baby's "Passeggino" value equals the pram's number, 2 for blue.
        Assert.Equal(2, pram.babyTarget.GetComponentInChildren<Baby>().GetComponent<Animator>().GetInteger("Passeggino"));
    }

    [Fact]
    public void TiltDrivesThePramAndAHitCostsACoin()
    {
        var pram = Walk("red");
        var wheel = pram.wheels[0].collider;
        Collect.coins = 2;
        // Tilting back drives the pram below z -0.4 with the back torque of -3.
        Engine.SetAcceleration(new Vector3(0, -1, 0));
        Engine.Run(0.5f);
        Assert.True(pram.transform.position.z < -0.4f);
        Assert.Equal(-3, wheel.motorTorque);

        Engine.SetAcceleration(new Vector3(0, 0, -1));
        RunUntil(() => pram.transform.position.z > 1.6f);
        Assert.Equal(5, wheel.motorTorque);
        // Tilting forward applies 5 and the bench hit costs one coin, 2 down to 1; the bench sound
        // plays and the counter shows "1".
        Assert.Equal(1, Collect.coins);
        Assert.True(Object.FindObjectOfType<PlaySoundWhenEntering>().audioSource.isPlaying);
        Assert.Equal("1", counter.text);
    }

    [Fact]
    public void ThePramPicksUpACoinThatCountsAtItsAnimationEvent()
    {
        Walk("red");
        var coin = Object.FindObjectOfType<Collect>();
        RunUntil(() => coin.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Collected"));
        // While the Collected animation plays the coin is not counted yet; by 0.6 s its event at
        // 0.5 has added it.
        Assert.Equal(0, Collect.coins);
        Engine.Run(0.6f);
        Assert.Equal(1, Collect.coins);
        Assert.Equal("1", counter.text);
        Engine.Run(0.5f);
        // After the full second the coin is destroyed, and Unity's equality makes the destroyed
        // object compare equal to null.
        Assert.True(coin == null);
    }

    [Fact]
    public void TheCountdownEndsWithTimeFinishedAndTheResults()
    {
        seconds = 61;
        Walk("red");
        // 61 seconds is shown as minutes and seconds, "1:01".
        Assert.Equal("1:01", countdown.text.text);
        Collect.bonusCoins = 2;
        Collect.gifts = 1;
        Engine.Run(61, 0.25f);
        Assert.Equal(1, finished);
        // The time ends at 0:00; the results read coins 3, gifts 1 and parent points 0.
        Assert.Equal(new[] { "0:00", "3", "1", "0" }, new[] { countdown.text, countdown.coins, countdown.gifts, countdown.parentPoints }.Select(t => t.text));
        MySceneManager.getManager().loadScene(Park);
        // Reloading rebuilds the park, so countdown and counter now refer to the new scene's
        // objects and the counter starts from 0.
        RunUntil(() => countdown.text.text == "1:01");
        Assert.Equal("0", counter.text);
    }

    [Fact]
    public void ZonesBrakeThePramCostCoinsOnceInAWindowAndStopCarsWhilePeopleCross()
    {
        var pram = Walk("red");
        var c = pram.transform.parent.parent;
        var brake = Zone("Brake", c, new Vector3(0, 0, 7));
        brake.AddComponent<BrakePramWhenEntering>();
        brake.AddComponent<TriggerBabyInPramWhenEntering>().triggerId = "Look";
        Zone("Pothole", c, new Vector3(0, 0, 10)).AddComponent<LoseCoinsOnTrigger>();
        Zone("Puddle", c, new Vector3(0, 0, 10.3f)).AddComponent<LoseCoinsOnTrigger>();
        RunUntil(() => pram.transform.position.z > 7);
        // The brake zone sets the wheel's brake torque to 2 and sets the baby's "Look" bool.
        Assert.Equal(2, pram.wheels[0].collider.brakeTorque);
        Assert.True(pram.babyTarget.GetComponentInChildren<Animator>().GetBool("Look"));
        Collect.coins = 3;
        RunUntil(() => pram.transform.position.z > 11);
        Assert.Equal(0, pram.extraBrake);
        // The pothole and the puddle both take coins on entry, yet 3 drops only to 2; extraBrake
        // is back to 0 once the pram leaves.
        Assert.Equal(2, Collect.coins);

        Zone("Strisce", c, new Vector3(20, 0, 0)).AddComponent<PeopleTriggerStriscie>();
        var person = Zone("Donna", c, new Vector3(20, 0, 0), false);
        var car = Zone("Auto", c, new Vector3(23, 0, 0), false);
        // Kinematic rigidbodies let the zones report trigger events without physics moving them.
        person.AddComponent<Rigidbody>().isKinematic = car.AddComponent<Rigidbody>().isKinematic = true;
        var animator = car.AddComponent<Animator>();
        animator.SetFloat("Speed", 1);
        Engine.Run(0.1f);
        car.transform.position = new Vector3(20.8f, 0, 0);
        Engine.Frame();
        // With a person on the crossing, a car entering it stops with Speed 0; once the person
        // leaves, its Speed returns to 1.
        Assert.Equal(0, animator.GetFloat("Speed"));
        person.transform.position = new Vector3(30, 0, 0);
        Engine.Frame();
        Assert.Equal(1, animator.GetFloat("Speed"));
    }
}
