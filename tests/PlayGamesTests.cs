/*
 * Tests the PlayGames leaderboard flow through PlayGameServices' test hooks. After sign-in, saved
 * points are posted to three boards, and a book page and the leaderboard screen show the loaded
 * rows. A failed sign-in posts nothing, a failed refresh can be retried, and points are sent only
 * when all three values rise. The constructor resets the static point fields and sets the
 * leaderboard to three rows, so each test starts from the same state.
 */
using System.Linq;
using System.Reflection;
using Prime31;
using TMPro;
using UnityEngine;
using Xunit;

public class PlayGamesTests : GameTest
{
    /// <summary>
    /// Parent points, happiness points, then their sum on "general": 40 and 25 post 40, 25 and 65.
    /// </summary>
    static readonly string[] boards = { "parent points", "happiness points", "general" };
    /// <summary>
    /// The id under which the local player's scores are read back.
    /// </summary>
    const string me = "local-player";

    public PlayGamesTests()
    {
        // PlayGames keeps the confirmed and requested points in statics: start as a fresh run does.
        foreach (var f in typeof(PlayGames).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (f.FieldType == typeof(long)) f.SetValue(null, f.Name == "currentTotalPoints" ? 0L : -1L);
        ((GameObject)Engine.Resources["playGames"]).GetComponent<PlayGames>().leaderboardSize = 3;
    }

    /// <summary>Saves the points, then the scene's PlayGames starts: it signs in and posts them.</summary>
    SwapScene Begin(int parent, int happy)
    {
        StartGame();
        var scene = MySceneManager.getCurrent();
        var status = (BabyStatusData)scene.data["babyStatus"].data;
        status.parentPoints = parent;
        status.happyPoints = happy;
        status.change();
        Assert.NotNull(scene.playGames);
        // One second of run time lets sign-in finish and the points be posted.
        Engine.Run(1);
        return scene;
    }

    static GameObject Row(string name, Transform parent, out TMP_Text rank, out TMP_Text player, out TMP_Text points)
    {
        var row = Host.Child(name, parent);
        rank = Host.Child("Rank", row.transform).AddComponent<TextMeshProUGUI>();
        player = Host.Child("Name", row.transform).AddComponent<TextMeshProUGUI>();
        points = Host.Child("Points", row.transform).AddComponent<TextMeshProUGUI>();
        return row;
    }

    /// <summary>The leaderboard screen, inactive: its rows are made when it is shown.</summary>
    static LeaderboardManager Screen(SwapScene scene)
    {
        var g = Host.Child("Leaderboard", scene.transform);
        g.SetActive(false);
        var m = g.AddComponent<LeaderboardManager>();
        // Row and MyRow act as templates; the shown rows are their clones, and Shown counts only
        // active children.
        m.playerRow = Row("Row", g.transform, out m.playerRank, out m.playerName, out m.playerPoints);
        m.thisPlayerRow = Row("MyRow", g.transform, out m.thisPlayerRank, out m.thisPlayerName, out m.thisPlayerPoints);
        return m;
    }

    static string[] Shown(LeaderboardManager m)
    {
        // Each active row becomes its name followed by its texts, for example "Row(Clone) 1. Ann
        // 100".
        return m.transform.Cast<Transform>().Where(r => r.gameObject.activeSelf)
            .Select(r => r.name + " " + string.Join(" ", r.GetComponentsInChildren<TMP_Text>().Select(t => t.text))).ToArray();
    }

    [Fact]
    public void SavedPointsArePostedAndTheLeaderboardShowsThem()
    {
        PlayGameServices.addScoreForTest("general", "ann", "Ann", 100);
        PlayGameServices.addScoreForTest("general", "bob", "Bob", 50);
        var scene = Begin(40, 25);
        Assert.Equal(new long[] { 40, 25, 65 }, boards.Select(b => PlayGameServices.scoreForTest(b, me)));

        // A book page reloads the board through its updater's waiter; a text follows row 2.
        var page = Host.Child("Page", scene.transform);
        page.SetActive(false);
        var book = page.AddComponent<BookText>();
        var updater = page.AddComponent<Updater>();
        var waiter = page.AddComponent<UpdaterWaiterLeaderboard>();
        waiter.scene = scene;
        waiter.bookText = book;
        updater.waiter = waiter;
        book.updaters = new[] { updater };
        var text = Host.Child("Second", page.transform).AddComponent<TextMeshPro>();
        var sync = text.gameObject.AddComponent<SyncronizeTextWithLeaderboard>();
        sync.row = 2;
        sync.field = SyncronizeTextWithLeaderboard.Field.Name;
        page.SetActive(true);
        book.updateAll();
        // The waiter loads in the background, so the page is not updated yet right after
        // updateAll.
        Assert.False(book.updated);
        RunUntil(() => book.updated && waiter.finished, 2);
        // Row 2 is the player, with 65 between Ann's 100 and Bob's 50, so the synced name reads
        // "Player".
        Assert.Equal("Player", text.text);

        var screen = Screen(scene);
        screen.gameObject.SetActive(true);
        Assert.Equal(new[] { "Row(Clone) 1. Ann 100", "MyRow(Clone) 2. Player 65", "Row(Clone) 3. Bob 50" }, Shown(screen));
    }

    [Fact]
    public void FailedSignInPostsNothingAndTheScreenIsNotLoaded()
    {
        PlayGameServices.signInFails = true;
        int failures = 0;
        GPGManager.authenticationFailedEvent += e => failures++;
        var scene = Begin(40, 25);
        Assert.Equal(2, failures); // the silent sign-in, then the one asking the player
        Assert.All(boards, b => Assert.Equal(-1, PlayGameServices.scoreForTest(b, me)));

        var screen = Screen(scene);
        int notLoaded = 0;
        screen.whenNotLoaded.AddListener(() => notLoaded++);
        screen.gameObject.SetActive(true);
        Assert.Equal(1, notLoaded);
        // A scores value of -1 above means nothing was posted; the screen fires whenNotLoaded once
        // and builds no rows.
        Assert.Empty(Shown(screen));
    }

    [Fact]
    public void ARefreshAfterAFailedLoadSucceedsAndSignOutEnds()
    {
        var pg = Begin(40, 25).playGames;
        string err = null;
        PlayGameServices.loadsFail = true;
        // The failed load reports "network error" through the callback before the next assert,
        // with no frame run.
        pg.StartCoroutine(pg.refreshLeaderboard(e => err = e));
        Assert.Equal("network error", err);
        PlayGameServices.loadsFail = false;
        pg.StartCoroutine(pg.refreshLeaderboard(e => err = e));
        Assert.Null(err);

        pg.StartCoroutine(pg.disconnect());
        Engine.Frame();
        Assert.False(pg.isConnected());
        Assert.False(pg.isChangingState());
    }

    [Fact]
    public void PointsAreSentOnlyWhenParentHappinessAndTotalAllRise()
    {
        var pg = Begin(40, 25).playGames;
        // 50, 25 does not raise happiness, and 39, 30 lowers parent points, so neither is sent.
        pg.sendPoints(50, 25);
        pg.sendPoints(39, 30);
        Engine.Frame();
        Assert.Equal(new long[] { 40, 25, 65 }, boards.Select(b => PlayGameServices.scoreForTest(b, me)));
        pg.sendPoints(50, 30);
        Engine.Frame();
        // All three rise, so 50, 30 and their total 80 are posted.
        Assert.Equal(new long[] { 50, 30, 80 }, boards.Select(b => PlayGameServices.scoreForTest(b, me)));
    }

    [Fact]
    public void PlayerBelowTheTopRowsTakesTheLastRow()
    {
        PlayGameServices.addScoreForTest("general", "ann", "Ann", 300);
        PlayGameServices.addScoreForTest("general", "bob", "Bob", 200);
        PlayGameServices.addScoreForTest("general", "cat", "Cat", 100);
        var scene = Begin(40, 25);
        Engine.Run(30); // the pending score resend reloads the board with the posted points
        var screen = Screen(scene);
        screen.gameObject.SetActive(true);
        // Ann, Bob and Cat fill the top, so the player, fourth with 65, takes the last of the
        // three rows with rank 4 and Cat is not shown.
        Assert.Equal(new[] { "Row(Clone) 1. Ann 300", "Row(Clone) 2. Bob 200", "MyRow(Clone) 4. Player 65" }, Shown(screen));
    }
}
