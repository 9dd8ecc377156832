using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: does Unity's part and no more. It fills Resources with the prefabs the game loads by
/// name, registers the scenes built in code, loads the first scene and runs frames.
/// </summary>
public static class Host
{
    public const string FirstScene = "Loader";
    public const string NewGameScene = "newAccount";
    public const string RoomScene = "stanzetta";

    /// <summary>Prefabs and scenes; the tests use the same ones.</summary>
    public static void Setup()
    {
        Prefabs();
        Engine.Scenes[FirstScene] = BuildFirstScene;
        Engine.Scenes[NewGameScene] = () => BuildScene(NewGameScene);
        Engine.Scenes[RoomScene] = () => BuildScene(RoomScene);
    }

    // ------------------------------------------------------------------ helpers

    /// <summary>A GameObject under parent (or a root when null).</summary>
    public static GameObject Child(string name, Transform parent)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>A prefab with one component of type T, to fill before it goes into Resources.</summary>
    public static T Prefab<T>(string name) where T : Component
    {
        var p = Engine.Prefab(name);
        Engine.Resources[name] = p;
        return p.AddComponent<T>();
    }

    // ------------------------------------------------------------------ prefabs

    static void Prefabs()
    {
        var data = Prefab<Data>("data");
        foreach (var e in new[]
        {
            "game", "GameData", "playGames", "PlayGames+PlayGamesData", "baby", "BabyData",
            "objects", "ObjectsData", "babyStatus", "BabyStatusData", "social", "Social+SocialData",
            "room", "RoomData", "objectives", "ObjectiveManager+ObjectiveData", "dressed", "CharacterManageDresses+DressingData",
        }.Pairs())
            data.entries.Add(new Data.Entry { name = e.Key, type = e.Value });

        Prefab<BackStack>("backStack");
        Prefab<Destroyer>("destroyer");
        Prefab<LanguageSelector>("internationalization").texts = new TextAsset(System.IO.File.ReadAllText(
            System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "translations.txt")));
        Prefab<PlayGames>("playGames").clientIdGold = "local-client";
        Prefab<Shop>("shop").objectsDataString = "objects";
        var box = Prefab<Box.Plain>("Box.Plain");
        box.text = Child("Text", box.transform).AddComponent<TMPro.TextMeshProUGUI>();
        Prefab<InputDispatcher>("TouchManager");
        var input = Prefab<InputManager>("input");
        input.dispatcher = input.gameObject.AddComponent<InputDispatcher>();

        var wait = Prefab<Wait>("waiter");
        var fade = Child("WaitFade", wait.transform).AddComponent<FullscreenFade>();
        wait.fade = fade;
    }

    // ------------------------------------------------------------------ scenes

    /// <summary>
    /// The first scene: the scene manager, kept across scenes, and a splash that fades in and after
    /// its time moves on to the new game, or to the room when an account exists.
    /// </summary>
    static void BuildFirstScene()
    {
        var scene = SceneRoot(FirstScene);
        var next = scene.gameObject.AddComponent<SwapSceneAfterTime>();
        next.sceneName = NewGameScene;
        next.continueSceneName = RoomScene;

        var managerObject = new GameObject("SceneManager");
        managerObject.SetActive(false);
        managerObject.tag = "DontDestroy";
        var manager = managerObject.AddComponent<MySceneManager>();
        manager.firstScene = scene;
        manager.dataSync = managerObject.AddComponent<DataSync>();
        managerObject.SetActive(true);
        scene.gameObject.SetActive(true);
    }

    static void BuildScene(string name)
    {
        SceneRoot(name).gameObject.SetActive(true);
    }

    /// <summary>An inactive scene root with SwapScene, a fade, and the report of what the scene does.</summary>
    public static SwapScene SceneRoot(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        var scene = root.AddComponent<SwapScene>();
        scene.sceneName = name;
        var fade = root.AddComponent<FadeScene>();
        fade.fadeEffect = Child("Fade", root.transform).AddComponent<FullscreenFade>();
        root.AddComponent<EnableInScene>();
        Child("Content", root.transform).SetActive(false);
        root.AddComponent<SceneReport>().fade = fade.fadeEffect;
        return scene;
    }

    static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> Pairs(this string[] a)
    {
        for (int i = 0; i + 1 < a.Length; i += 2) yield return new System.Collections.Generic.KeyValuePair<string, string>(a[i], a[i + 1]);
    }

    // ------------------------------------------------------------------ main

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        Console.WriteLine("[start] data in " + Application.persistentDataPath + (System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")) ? " (saved data found)" : " (no saved data)"));
        Setup();
        Engine.LoadScene(FirstScene);
        var game = (GameData)MySceneManager.getCurrent().data["game"].data;
        Console.WriteLine(string.Format("[start] GameData: withAccount={0} withTutorial={1} withMusic={2} withShadows={3} lastBackup={4:u}",
            game.withAccount, game.withTutorial, game.withMusic, game.withShadows, game.lastBackup));
        Engine.Run(seconds);
        Engine.Quit();
        Console.WriteLine("[end] " + seconds + " s, " + Engine.Exceptions.Count + " exception(s)");
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}

/// <summary>Host-side report: prints how a scene fades and when it is shown.</summary>
public class SceneReport : MonoBehaviour
{
    public FullscreenFade fade;
    float last = -1, next;

    void Update()
    {
        if (fade.factor != last && Time.time >= next)
        {
            last = fade.factor;
            next = Time.time + 0.5f;
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "[{0}] fade {1:F2} at {2:F1} s", name, fade.factor, Time.time));
        }
    }

    void sceneCompletelyShowed()
    {
        Debug.Log("[" + name + "] shown");
    }
}
