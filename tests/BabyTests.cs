/*
 * Xunit tests for the Baby component in the room scene. Room starts a new game, generates and
 * saves a baby, and saves a dress list. It then registers a builder for the room scene that
 * assembles a Baby from plain objects through MakeBaby, runs the test's extra setup on the scene's
 * Content, activates the scene and waits for the baby to be live. The tests then read back
 * animator parameters, material textures, children of the clothes layers, objective flags and
 * PlayerPrefs to check what the baby built from the saved data.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BabyTests : GameTest
{
    /// <summary>
    /// Reads the named entry of the current scene manager's data table and casts it to T; it throws
    /// if the name is absent or the type differs.
    /// </summary>
    static T Get<T>(string name) where T : BaseData { return (T)MySceneManager.getCurrent().data[name].data; }
    /// <summary>
    /// Sets a field by name through reflection, for fields the tests cannot assign directly (the
    /// references list and the baby's dress references).
    /// </summary>
    static void Set(object o, string field, object value) { o.GetType().GetField(field, (System.Reflection.BindingFlags)52).SetValue(o, value); }
    /// <summary>
    /// Gives n distinct 1x1 textures so that Assert.Same can tell which index the code under test
    /// picked.
    /// </summary>
    static Texture[] Textures(int n) { return Enumerable.Range(0, n).Select(i => (Texture)new Texture2D(1, 1)).ToArray(); }

    static SkinnedMeshRenderer Skinned(string name, Transform parent, params Transform[] bones)
    {
        var r = Host.Child(name, parent).AddComponent<SkinnedMeshRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Standard"));
        r.bones = bones;
        // With no bones given, rootBone is null, as for the eye renderer.
        r.rootBone = bones.FirstOrDefault();
        return r;
    }

    /// <summary>A baby: skeleton, body, eyes, teeth, hair and a shirt among its dress references.</summary>
    static Baby MakeBaby(Transform parent)
    {
        var g = Host.Child("Baby", parent);
        var baby = g.AddComponent<Animator>().gameObject.AddComponent<Baby>();
        var hips = Host.Child("hips", g.transform).transform;
        // The body's bones are hips at index 0 and head at index 1; the hair and shirt assertions
        // later expect their own bones to be replaced by these.
        baby.baseSkeleton = Skinned("Body", g.transform, hips, Host.Child("head", hips).transform);
        baby.bodyParts = new Renderer[] { baby.baseSkeleton };
        baby.eyes = new Renderer[] { Skinned("Eye", g.transform) };
        baby.bodyTextures = Textures(2);
        baby.eyeColors = Textures(3);
        baby.deformations = new[] { "nose", "ears" };
        // Two couples: the first with days 10 and 40, the second with days 20 and 50; the age
        // tests count enabled teeth against these thresholds.
        baby.teethCouples = new[] { 10f, 20f }.Select(d => new Baby.TeethCouple
            { toothOne = Skinned("one", g.transform), toothTwo = Skinned("two", g.transform), firstDay = d, secondDay = d + 30 }).ToArray();
        baby.eyebrows = Host.Child("Eyebrows", g.transform);
        baby.hideList = new[] { Skinned("Legs", g.transform).transform };
        baby.ClothesLayers = new[] { "Under", "Over" }.Select(n => Host.Child(n, g.transform).transform).ToArray();
        // The hair model's only bone is a stray object named "head", not the baby's head, so the
        // test can see it replaced by the body's head bone; the prefab root, not the renderer, is
        // stored.
        baby.defaultFemaleHairModel = Skinned("curls", Engine.Prefab("curls").transform, new GameObject("head").transform).transform.parent.gameObject;
        baby.defaultFemaleHairLayer = baby.ClothesLayers[0];
        baby.femaleHairTexture = Textures(30);
        // The shirt's only bone is a stray "hips", which the first test expects to become
        // baseSkeleton.bones[0] once dressed.
        var shirt = Skinned("cloth", Engine.Prefab("shirt").transform, new GameObject("hips").transform).transform.parent.gameObject;
        var dressable = shirt.AddComponent<Dressable>();
        // Layer "Over" matches ClothesLayers[1], and hideNames "Legs" matches the name of the only
        // hideList entry, so dressing should disable that renderer.
        dressable.layer = "Over"; dressable.tickness = 0.05f; dressable.hideNames = new[] { "Legs" };
        var references = ScriptableObject.CreateInstance<ObjectSavingReferences>();
        Set(references, "objects", new[] { new ObjectSavingReferences.Object("shirt", shirt) });
        Set(baby, "dressReferences", references);
        return baby;
    }

    /// <summary>A new game's baby girl and clothes are saved, then the room, built here, is loaded.</summary>
    Baby Room(Action<Transform> more = null)
    {
        StartGame();
        Get<BabyData>("baby").generateChildren(1, 2, 1, false);
        var dressed = Get<CharacterManageDresses.DressingData>("dressed");
        // "hat" has no entry in the dress references, so only the shirt should be placed; the
        // first test asserts a single child in the "Over" layer.
        dressed.dresses.AddRange(new[] { "shirt", "hat" });
        dressed.change();
        Baby baby = null;
        // The builder runs when the scene loads; more runs after MakeBaby so it can find "Baby"
        // under Content, and before activation so the components it adds exist when the scene
        // wakes.
        Engine.Scenes[Host.RoomScene] = () =>
        {
            var scene = Host.SceneRoot(Host.RoomScene);
            scene.gameObject.AddComponent<Sequence>();
            var content = scene.transform.Find("Content");
            baby = MakeBaby(content);
            if (more != null) more(content);
            scene.gameObject.SetActive(true);
        };
        MySceneManager.getManager().loadScene(Host.RoomScene);
        // baby is assigned inside the builder, so the loop first waits for the load to run it and
        // then for the component to be enabled; the extra frame lets start-up code run once.
        RunUntil(() => baby != null && baby.isActiveAndEnabled);
        Engine.Frame();
        return baby;
    }

    [Fact]
    public void BabyIsBuiltFromSavedDataAndClothes()
    {
        int created = 0;
        // The listener is added before the scene is activated, so the one creation event fired on
        // start is counted.
        var baby = Room(c => c.Find("Baby").GetComponent<Baby>().onBabyCreated.AddListener(() => created++));
        var data = Get<BabyData>("baby");
        var animator = baby.GetComponent<Animator>();
        Assert.Equal(1, created);
        Assert.Same(baby.bodyTextures[1], baby.baseSkeleton.material.mainTexture);
        Assert.Same(baby.eyeColors[2], baby.eyes[0].material.mainTexture);
        // The first two saved deformation values must appear, in order, as the animator floats
        // named by baby.deformations.
        Assert.Equal(data.deformations.Take(2), new[] { animator.GetFloat("nose"), animator.GetFloat("ears") });

        var hair = baby.ClothesLayers[0].Find("curls(Clone)").GetComponentInChildren<SkinnedMeshRenderer>();
        // hairNumber is one-based, so hair number n uses femaleHairTexture[n - 1].
        Assert.Same(baby.femaleHairTexture[data.hairNumber - 1], hair.material.mainTexture);
        Assert.Equal(new[] { baby.baseSkeleton.bones[1], baby.baseSkeleton.rootBone }, new[] { hair.bones[0], hair.rootBone });

        var shirt = baby.ClothesLayers[1].Find("shirt(Clone)");
        Assert.Same(baby.baseSkeleton.bones[0], shirt.GetComponentInChildren<SkinnedMeshRenderer>().bones[0]);
        Assert.Single(baby.ClothesLayers[1].Cast<Transform>());
        Assert.False(baby.hideList[0].GetComponent<Renderer>().enabled);
        Assert.Equal(0.05f, baby.DressesTickness);

        // Setting Cap is expected to save it: a fresh BabyData with the same dataName loads cap as
        // true.
        data.Cap = true;
        var reloaded = new BabyData { dataName = "baby" };
        reloaded.load();
        Assert.True(reloaded.cap);
    }

    [Fact]
    public void GrowthAfterGameTimeSetsTeethDaysAndSavesTheirOrder()
    {
        // The interval is set before activation, so the growth updates use 5 s.
        var baby = Room(c => c.Find("Baby").GetComponent<Baby>().updateGrowthInterval = 5);
        var data = Get<BabyData>("baby");
        Assert.Contains(data.firstTooth, new[] { 0, 1 });
        Assert.Equal(data.firstTooth, PlayerPrefs.GetInt("baby.firstTooth"));
        // Before any time has passed, no tooth is shown and the eyebrows are inactive.
        Assert.False(baby.teethCouples[0].toothOne.enabled || baby.eyebrows.activeSelf);

        // Moving creation 30 hours back is expected to read as about 30 days and scale 0.5;
        // running one second past the interval makes sure a growth update happens.
        baby.babyStatusData.creationTime = DateTime.Now.AddHours(-30);
        Engine.Run(baby.updateGrowthInterval + 1);
        var animator = baby.GetComponent<Animator>();
        Assert.InRange(animator.GetFloat("Days"), 29.9f, 30.1f);
        Assert.InRange(animator.GetFloat("Scale"), 0.49f, 0.51f);
        Assert.True(baby.eyebrows.activeSelf);
        var first = baby.teethCouples[0];
        // At day 30 only the first day of the first couple (10) has passed, so exactly one tooth
        // shows, chosen by firstTooth: 0 picks toothOne, 1 picks toothTwo.
        Assert.Equal(new[] { data.firstTooth == 0, data.firstTooth == 1 }, new[] { first.toothOne.enabled, first.toothTwo.enabled });
    }

    [Fact]
    public void PhotoBabiesFromOnePrefabShowTheirOwnAgeAndTeeth()
    {
        var prefab = MakeBaby(Engine.Prefab("photo").transform);
        // Hair number 5 is mapped to layer 1, so the photo babies place hair there.
        prefab.femaleHairModels = new[] { new Baby.HairModel { number = 5, model = prefab.defaultFemaleHairModel, layer = prefab.ClothesLayers[1] } };
        Room(c =>
        {
            foreach (var days in new[] { 5, 25 })
            {
                var i = Host.Child("Photo" + days, c).AddComponent<InstantiateBaby>();
                i.baby = prefab;
                i.babyData = new[] { new CompleteBabyData { gameDays = days, babyData = new BabyData { male = false }, dressingData = new CharacterManageDresses.DressingData() } };
            }
        });
        Func<Baby, int> teeth = b => b.GetComponentsInChildren<SkinnedMeshRenderer>().Count(r => (r.name == "one" || r.name == "two") && r.enabled);
        // The prefab keeps all 4 teeth enabled and its layer 1 empty, so each instance's age and
        // dress did not leak back into the shared prefab.
        Assert.True(teeth(prefab) == 4 && prefab.ClothesLayers[1].childCount == 0);
        foreach (var days in new[] { 5, 25 })
        {
            var baby = GameObject.Find("Photo" + days).GetComponentInChildren<Baby>();
            Assert.InRange(baby.GetComponent<Animator>().GetFloat("Days"), days - 0.1f, days + 0.1f);
            // Expected teeth are days / 12 in integer division: day 5 gives 0 (no first day
            // reached), and day 25 gives 2 (days 10 and 20 passed, 40 and 50 not).
            Assert.Equal(days / 12, teeth(baby));
            Assert.NotEqual(0, baby.ClothesLayers[1].childCount);
        }
    }

    [Fact]
    public void SexComponentsFollowTheSavedSex()
    {
        int male = 0, female = 0;
        MaleFemaleEnable enable = null;
        Room(c =>
        {
            var actions = c.gameObject.AddComponent<SexActions>();
            actions.whenMale.AddListener(() => male++);
            actions.whenFemale.AddListener(() => female++);
            enable = c.gameObject.AddComponent<MaleFemaleEnable>();
            enable.maleObject = Host.Child("boy", c);
            enable.femaleObject = Host.Child("girl", c);
            enable.maleObject.SetActive(false);
            enable.femaleObject.SetActive(false);
        });
        // The generated child is expected to be a girl, so only whenFemale fires, once, and only
        // the girl object is activated.
        Assert.Equal(new[] { 0, 1 }, new[] { male, female });
        Assert.Equal(new[] { false, true }, new[] { enable.maleObject.activeSelf, enable.femaleObject.activeSelf });
    }

    [Fact]
    public void DressBabyMovesTheChildToDressAndBack()
    {
        DressBaby dress = null;
        var baby = Room(c =>
        {
            var g = Host.Child("Dress", c);
            g.AddComponent<ObjectiveManager>();
            dress = g.AddComponent<DressBaby>();
            dress.washObjective = Host.Child("Wash", g.transform).AddComponent<Objective>();
            dress.washObjective.objectiveName = "wash";
            dress.illnessObjective = Host.Child("Illness", g.transform).AddComponent<IllnessObjective>();
            dress.illnessObjective.objectiveName = "illness";
            dress.playAnimation = g.AddComponent<PlayAnimation>();
            dress.fadeCamera = c.parent.Find("Fade").GetComponent<FullscreenFade>();
            dress.target = Host.Child("Table", c).transform;
            dress.backTarget = Host.Child("Cradle", c).transform;
            dress.child = Host.Child("Child", dress.backTarget).transform;
            c.Find("Baby").gameObject.AddComponent<Character>().transform.SetParent(dress.child, false);
            dress.ciucci = new[] { Host.Child("Pacifier", dress.child).AddComponent<Ciuccio>() };
            dress.objectsToEnable = new[] { Host.Child("Wardrobe", c) };
            dress.objectsToEnable[0].SetActive(false);
        });
        var character = baby.GetComponent<Character>();
        // The wash objective is marked done before the animation acts; two fade times plus a
        // margin cover fading out and back in.
        dress.washObjective.done = true;
        dress.playAnimation.act();
        Engine.Run(dress.fadeTime * 2 + 0.5f);
        Assert.Same(dress.target, dress.child.parent);
        Assert.True(character.state.dressing && baby.GetComponent<Animator>().GetBool("dressing"));
        Assert.True(dress.objectsToEnable[0].activeSelf);
        Assert.False(dress.ciucci[0].gameObject.activeSelf);

        // Going back first locks the animation while the return fades run, then restores the child
        // to the cradle, clears dressing, hides the wardrobe and unlocks.
        BackStack.getBackStack().goBack();
        Engine.Frame();
        Assert.True(dress.playAnimation.locked);
        Engine.Run(dress.fadeTime * 2 + 0.5f);
        Assert.Same(dress.backTarget, dress.child.parent);
        Assert.False(character.state.dressing);
        Assert.False(dress.objectsToEnable[0].activeSelf);
        Assert.False(dress.playAnimation.locked);
    }

    [Fact]
    public void HairIconsPutTheirHairOrAccessoryOnTheBaby()
    {
        HairIcon[] icons = null;
        Room(c =>
        {
            var bar = Host.Child("Hair", c).AddComponent<HairBar>();
            icons = new[] { 25, 21, 2 }.Select((hair, i) =>
            {
                var g = Host.Child("icon" + i, bar.transform);
                g.AddComponent<InputObject>();
                // Icon i covers x from 100*i to 100*i+100, and a tap at 100*i+50 hits its centre.
                g.AddComponent<DropAreaRect>().rect = new Rect(100 * i, 0, 100, 100);
                var icon = g.AddComponent<HairIcon>();
                icon.additive = i == 1;
                icon.checkedObject = Host.Child("check", g.transform);
                icon.infos = new[] { Host.Child("info", g.transform).AddComponent<ObjectViewerInfo>() };
                icon.infos[0].hairNumber = hair;
                return icon;
            }).ToArray();
        });
        var data = Get<BabyData>("baby");
        // The icon holding hair number 2 is expected to be inactive from the start.
        Assert.False(icons[2].gameObject.activeSelf);
        Func<int, int> tap = i =>
        {
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                Engine.SetTouches(new Touch(0, new Vector2(100 * i + 50, 50), phase));
                Engine.Frame();
            }
            Engine.SetTouches();
            return data.hairNumber;
        };
        // Icon 1 is additive: selecting it checks it alongside icon 0, and tapping it again drops
        // it, so hairNumber goes back to 25; re-tapping icon 0 keeps 25, and that is the value
        // saved.
        Assert.Equal(25, tap(0));
        Assert.Equal(21, tap(1));
        Assert.True(icons[1].checkedObject.activeSelf && icons[0].checkedObject.activeSelf);
        Assert.Equal(25, tap(1));
        Assert.False(icons[1].checkedObject.activeSelf);
        Assert.Equal(25, tap(0));
        Assert.Equal(25, PlayerPrefs.GetInt("baby.hairNumber"));
    }
}
