using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine, its own data folder, and the host's prefabs and scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Engine.SetDataPath(dataPath);
        Host.Setup();
    }

    /// <summary>Loads the first scene, as the start does, and runs a frame.</summary>
    protected MySceneManager StartGame()
    {
        Engine.LoadScene(Host.FirstScene);
        Engine.Frame();
        return MySceneManager.getManager();
    }

    /// <summary>
    /// An inactive button taking touches at (x, y) of the screen, size pixels square; the caller
    /// adds its parts and activates it.
    /// </summary>
    protected static GameObject ScreenButton(string name, Transform parent, float x, float y, float size)
    {
        var g = Host.Child(name, parent);
        g.SetActive(false);
        g.transform.position = new Vector3(x, y, 0);
        g.transform.localScale = new Vector3(0, 0, 1);
        g.AddComponent<GUITexture>().pixelInset = new Rect(-size / 2, -size / 2, size, size);
        g.AddComponent<InputObject>();
        return g;
    }

    protected static Camera MainCamera(Transform parent)
    {
        var camera = Host.Child("Camera", parent);
        camera.tag = "MainCamera";
        return camera.AddComponent<Camera>();
    }

    /// <summary>
    /// An inactive item viewer on a screen button at (x, y), opened by taps, over one inactive item
    /// under items per name; the caller gives the items their parts and activates the viewer.
    /// </summary>
    protected static ObjectViewer ViewerButton(string name, Transform parent, float x, float y, Camera camera, Transform items, params string[] names)
    {
        var g = ScreenButton(name, parent, x, y, 80);
        g.AddComponent<MyButton>();
        g.AddComponent<ButtonInput>();
        g.AddComponent<ObjectViewerInput>();
        var list = g.AddComponent<ReorderableListBoxCollider>();
        foreach (var n in names)
        {
            var item = Host.Child(n, items);
            item.SetActive(false);
            list.list.Add(item.AddComponent<BoxCollider>());
        }
        var viewer = g.AddComponent<ObjectViewer>();
        viewer.expansionCamera = camera;
        viewer.expansionTime = 0.2f;
        return viewer;
    }

    protected static void RunUntil(Func<bool> condition, float maxSeconds = 30)
    {
        float end = Time.unscaledTime + maxSeconds;
        while (!condition() && Time.unscaledTime < end) Engine.Frame();
        Assert.True(condition(), "condition not reached in " + maxSeconds + " s");
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Exceptions);
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
