/*
 * Xunit tests for care actions on a baby Character in a hand-built room. Room creates the scene
 * root, an ObjectiveManager with one Objective per given name, and a baby with an Animator, "cry"
 * and "calm" clips and a Character. It runs the test's build callback before activating the scene.
 * It also stores the scene and objectives in fields that the tests read afterwards. Tests trigger
 * actions by inserting viewer items with insert(true) or by tapping through Engine touches. They
 * then check the Character's state, animator flags, objectives, slot children and PlayerPrefs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Cathegory = ObjectViewerInfo.Cathegory;

public class CareTests : GameTest
{
    /// <summary>
    /// Set by each Room call; the quilt test destroys this scene and builds it again.
    /// </summary>
    SwapScene scene;
    ObjectiveManager objectives;

    /// <summary>An active room: its objectives, by name, a baby (Character, Animator, "cry" and "calm" clips) and what build adds.</summary>
    Character Room(Action<Transform, Character> build, params string[] names)
    {
        scene = Host.SceneRoot(Host.RoomScene);
        objectives = Host.Child("Objectives", scene.transform).AddComponent<ObjectiveManager>();
        scene.objectiveManager = objectives;
        foreach (var n in names) Host.Child(n, objectives.transform).AddComponent<Objective>().objectiveName = n;
        var baby = Host.Child("Baby", scene.transform);
        baby.AddComponent<Animator>();
        var clips = baby.AddComponent<Animation>();
        // Both clips last 1 s; the hug test relies on that length for the calm phase.
        foreach (var n in new[] { "cry", "calm" }) clips.AddClip(new AnimationClip { name = n, length = 1 }, n);
        var character = baby.AddComponent<Character>();
        build(scene.transform, character);
        scene.gameObject.SetActive(true);
        Engine.Frame();
        return character;
    }

    static T Slot<T>(Transform parent, Cathegory c) where T : SlotPositioning
    {
        // The ObjectOwner's category is what makes this slot take items of that kind.
        var g = Host.Child("Slot", parent);
        g.AddComponent<ObjectOwner>().cathegory = c;
        return g.AddComponent<T>();
    }

    /// <summary>An item of the viewer that puts a copy of prefab in a slot of its kind.</summary>
    static ObjectViewerInfo Item(Transform parent, string name, Cathegory c, GameObject prefab)
    {
        var info = Host.Child(name, parent).AddComponent<ObjectViewerInfo>();
        info.index = name;
        info.cathegory = c;
        info.gameObject.AddComponent<ConnectedPrefab>().prefab = prefab;
        return info;
    }

    /// <summary>
    /// The whole state is read, changed and assigned back through the setter, so anything that
    /// reacts to a state assignment sees the change; the pacifier tests use this to check whether
    /// crying is refused.
    /// </summary>
    static void Cry(CharacterBase baby, bool crying = true)
    {
        var s = baby.state;
        s.crying = crying;
        baby.state = s;
    }

    static void Tap(Vector2 p)
    {
        // A tap is one Began frame and one Ended frame; touches are cleared afterwards so none
        // carries into later frames.
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            Engine.SetTouches(new Touch(0, p, phase));
            Engine.Frame();
        }
        Engine.SetTouches();
    }

    [Fact]
    public void HighChairToySetsItsFlagAndAddsItsBonus()
    {
        ObjectViewerInfo toy = null;
        SlotPositioning slot = null;
        var baby = Room((root, c) =>
        {
            var chair = Host.Child("HighChair", root).AddComponent<HighChairAction>();
            c.transform.SetParent(chair.transform, false);
            slot = Slot<SlotPositioningGames>(root, Cathegory.Toy);
            toy = Item(root, "ball", Cathegory.Toy, Engine.Prefab("ballToy"));
            toy.connectedObjectiveParameter = "ball";
            var game = toy.gameObject.AddComponent<FeedGame>();
            game.baby = chair.transform;
            game.highChairAction = chair;
            game.objectViewerInfo = toy;
        }, "ball");
        var s = baby.state;
        // The keys flag is set first to show that the ball flag is added and does not replace it.
        s.highChairFeedKeys = true;
        baby.state = s;
        toy.insert(true);
        Assert.True(baby.state.highChairFeedBall && baby.state.highChairFeedKeys);
        Assert.True(baby.GetComponent<Animator>().GetBool("highChairFeedBall"));
        Assert.True(objectives.objectives["ball"].done);
        Assert.NotNull(slot.transform.Find("ballToy(Clone)"));
    }

    [Fact]
    public void HuggingStopsTheCryingAndWithSleepTheBabySleeps()
    {
        var baby = Room((root, c) =>
        {
            var action = c.gameObject.AddComponent<HugAction>();
            action.animationName = "cry";
            action.stopCryingAnimationName = "calm";
            // The hug action starts disabled; hugging is expected to enable it and playing "cry"
            // to take over from the disabled Character.
            action.enabled = false;
            c.gameObject.AddComponent<InputObject>();
            c.gameObject.AddComponent<DropAreaRect>().rect = new Rect(0, 0, 100, 100);
            var hug = c.gameObject.AddComponent<HugBaby>();
            hug.hugAction = action;
            // Equal minimum and maximum fix the stop-crying delay at 2 s, so a 2.5 s run passes
            // it; the next second covers the 1 s "calm" clip, after which the baby sleeps because
            // sleep is set.
            hug.minimumStopCrying = hug.maximumStopCrying = 2;
            hug.sleep = true;
        });
        var clips = baby.GetComponent<Animation>();
        Cry(baby);
        Tap(new Vector2(50, 50));
        Assert.True(!baby.enabled && clips.IsPlaying("cry"));
        Engine.Run(2.5f);
        Assert.True(!baby.state.crying && clips.IsPlaying("calm"));
        Assert.False(baby.GetComponent<Animator>().GetBool("crying"));
        Engine.Run(1);
        Assert.True(baby.enabled && baby.state.sleeping);
        Assert.False(baby.GetComponent<HugAction>().enabled);
    }

    /// <summary>A room whose baby has a pacifier slot; the pacifier item's copy holds OggettoCiuccio and Ciuccio.</summary>
    Character PacifierRoom(out ObjectViewerInfo item, out SlotPositioning mouth)
    {
        ObjectViewerInfo i = null;
        SlotPositioning m = null;
        var baby = Room((root, c) =>
        {
            // The slot is a child of the baby, so the pacifier's copy lands on the baby itself.
            m = Slot<SlotPositioningGames>(c.transform, Cathegory.Toy);
            var prefab = Engine.Prefab("pacifier");
            prefab.AddComponent<OggettoCiuccio>();
            prefab.AddComponent<Ciuccio>();
            i = Item(root, "pacifier", Cathegory.Toy, prefab);
        }, "cryPacifier");
        item = i;
        mouth = m;
        return baby;
    }

    [Fact]
    public void PacifierGivenToACryingAwakeBabyCompletesCryPacifierUntilTakenAway()
    {
        ObjectViewerInfo item;
        SlotPositioning mouth;
        var baby = PacifierRoom(out item, out mouth);
        Cry(baby);
        item.insert(true);
        Assert.True(objectives.objectives["cryPacifier"].done);
        Assert.True(baby.state.pacifier && !baby.state.crying);
        // While the pacifier is in, a new crying state is refused.
        Cry(baby);
        Assert.False(baby.state.crying);

        // Deleting the pacifier clears the flag, and crying is accepted again.
        mouth.GetComponentInChildren<Ciuccio>().delete();
        Assert.False(baby.state.pacifier);
        Cry(baby);
        Assert.True(baby.state.crying);
    }

    [Fact]
    public void PacifierToASleepingBabyLeavesTheObjective()
    {
        ObjectViewerInfo item;
        SlotPositioning mouth;
        var baby = PacifierRoom(out item, out mouth);
        var s = baby.state;
        // Both flags are set together, so the pacifier arrives at a sleeping baby that is also
        // crying.
        s.crying = s.sleeping = true;
        baby.state = s;
        item.insert(true);
        Assert.False(objectives.objectives["cryPacifier"].done);
        Assert.True(baby.state.pacifier && !baby.state.crying);
    }

    [Fact]
    public void TappingADuckPlaysASoundAndCompletesItsObjective()
    {
        ObjectViewerInfo item = null;
        SlotPositioning[] places = null;
        Room((root, c) =>
        {
            var duck = Engine.Prefab("duck");
            // The prefab's InputObject starts disabled; the tap later completes the objective, so
            // the placed copy is expected to take touches.
            duck.AddComponent<InputObject>().enabled = false;
            duck.AddComponent<DropAreaRect>().rect = new Rect(0, 0, 100, 100);
            for (int i = 0; i < 2; i++)
            {
                var a = duck.AddComponent<AudioSource>();
                a.playOnAwake = false;
                a.clip = AudioClip.Create("quack", 44100, 1, 44100, false);
            }
            duck.AddComponent<Paperella>();
            places = new[] { "a", "b" }.Select(n => Host.Child(n, root).AddComponent<SlotPositioning>()).ToArray();
            Slot<SlotPositioningGames>(root, Cathegory.Toy);
            item = Item(root, "ducks", Cathegory.Toy, duck);
            var ducks = item.gameObject.AddComponent<Paperelle>();
            ducks.slots = places;
            ducks.objective = objectives.objectives["bath"];
        }, "bath");
        item.insert(true);
        // The first insert fills exactly one of the two places, and the objective waits for a tap
        // on the duck.
        var placed = places.Single(p => p.withObject);
        Assert.False(objectives.objectives["bath"].done);
        Tap(new Vector2(50, 50));
        Assert.True(objectives.objectives["bath"].done);
        Assert.Single(placed.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);

        // A second insert fills the remaining place.
        item.insert(true);
        Assert.True(places.All(p => p.withObject));
    }

    [Fact]
    public void ChoosingAQuiltSavesItAndQuiltManagerRestoresItOnTheNextLoad()
    {
        var textures = Enumerable.Range(0, 3).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
        // Textures are registered under "quilts/0" to "quilts/2", so quilt number n should show
        // textures[n].
        for (int i = 0; i < 3; i++) Engine.Resources["quilts/" + i] = textures[i];
        QuiltManager quilt = null;
        ObjectViewerInfo item = null;
        SlotPositioning slot = null;
        Action<Transform, Character> cradle = (root, c) =>
        {
            var g = Host.Child("Quilt", root);
            g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            quilt = g.AddComponent<QuiltManager>();
            slot = Slot<SlotPositioningGames>(root, Cathegory.Quilt);
            item = Item(root, "stars", Cathegory.Quilt, Engine.Prefab("folded"));
            item.quiltNumber = 2;
            item.gameObject.AddComponent<QuiltChanger>().quiltManager = quilt;
            var bed = Host.Child("Bed", root);
            // The bed and its child share one mesh; after start the bed stays active and the side
            // is expected to be deactivated.
            bed.AddComponent<MeshFilter>().sharedMesh = Host.Child("Side", bed.transform).AddComponent<MeshFilter>().sharedMesh = new Mesh();
            bed.AddComponent<CombineMeshes>();
        };
        Room(cradle);
        Assert.True(scene.transform.Find("Bed").gameObject.activeSelf && !scene.transform.Find("Bed/Side").gameObject.activeSelf);
        Assert.Same(textures[0], quilt.GetComponent<Renderer>().material.mainTexture);
        item.insert(true);
        Engine.Frame();
        Assert.Same(textures[2], quilt.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal(2, PlayerPrefs.GetInt("room.quiltNumber"));
        // Choosing a quilt changes the texture and saves number 2, and no copy of the folded
        // prefab stays in the slot.
        Assert.Equal(0, slot.transform.childCount);

        UnityEngine.Object.Destroy(scene.gameObject);
        Engine.Frame();
        // The same cradle builder is reused, so quilt refers to the new scene's manager, which
        // should restore number 2 from the saved value.
        Room(cradle);
        Assert.Equal(2, quilt.quilt);
        Assert.Same(textures[2], quilt.GetComponent<Renderer>().material.mainTexture);
    }
}
