/*
 * Follows a scene change through the scene manager and checks that game data survives an engine
 * reset. The load test traces the first scene fading out and being destroyed, the new scene
 * becoming current but staying disabled for one frame, then its fade-in. The data test writes
 * settings, resets the engine on the same data path and reads them back.
 */
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void LoadSceneFadesOutUnloadsLoadsAndFadesIn()
    {
        var manager = StartGame();
        var first = MySceneManager.getCurrent();
        Assert.Equal(Host.FirstScene, first.sceneName);
        var firstFade = first.GetComponent<FadeScene>().fadeEffect;

        manager.loadScene(Host.RoomScene);
        Engine.Run(1);
        // One second into the change the fade is about half done and the first scene is still
        // current.
        Assert.InRange(firstFade.factor, 0.3f, 0.7f);
        Assert.Same(first, MySceneManager.getCurrent());

        RunUntil(() => MySceneManager.getCurrent() != null && MySceneManager.getCurrent().sceneName == Host.RoomScene);
        var room = MySceneManager.getCurrent();
        // Unity's equality reports the destroyed first scene as null.
        Assert.True(first == null);
        Assert.Null(GameObject.Find(Host.FirstScene));
        // The new scene is current one frame before it is enabled.
        Assert.False(room.enabled);
        Engine.Frame();
        Assert.True(room.enabled);
        Assert.True(manager.isSceneLoaded(Host.RoomScene));

        var fade = room.GetComponent<FadeScene>().fadeEffect;
        Engine.Run(1);
        Assert.InRange(fade.factor, 0.3f, 0.7f);
        Engine.Run(1.5f);
        // By 2.5 s the fade-in is complete and its factor is back at 0.
        Assert.Equal(0f, fade.factor);
        Assert.NotNull(GameObject.Find("SceneManager"));

        // A load asked again while the next scene is still loading shows that scene.
        manager.loadScene(Host.RoomScene);
        // This wait ends only in the gap with no current scene, so the second request arrives
        // while the next scene is still loading.
        RunUntil(() => MySceneManager.getCurrent() == null);
        manager.loadScene(Host.RoomScene);
        RunUntil(() => MySceneManager.getCurrent() != null && MySceneManager.getCurrent().enabled, 5);
    }

    [Fact]
    public void GameDataIsSavedAndReadBack()
    {
        StartGame();
        var game = (GameData)MySceneManager.getCurrent().data["game"].data;
        game.WithAccount = true;
        game.WithMusic = false;
        var backup = new System.DateTime(2026, 3, 4, 5, 6, 7);
        game.LastBackup = backup;

        Engine.Reset();
        Engine.SetDataPath(dataPath);
        Host.Setup();
        StartGame();
        var again = (GameData)MySceneManager.getCurrent().data["game"].data;
        // The reset forces a fresh object read from the saved data.
        Assert.NotSame(game, again);
        Assert.True(again.withAccount);
        Assert.False(again.withMusic);
        Assert.Equal(backup, again.lastBackup);
        // autoSync was never set, yet reads back true.
        Assert.True(again.autoSync);
    }
}
