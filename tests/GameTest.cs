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
