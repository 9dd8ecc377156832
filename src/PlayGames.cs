/*
 * Connects to Google Play Games through PlayGameServices, submits parent, happiness and combined
 * scores to three leaderboards, and loads the general leaderboard into a fixed-size array. Each
 * request is a coroutine that starts a call and spins until a GPGManager event handler sets a
 * shared completion flag or counter and the error field. The operation flag keeps these coroutines
 * from running at once, and changingState counts connects and disconnects in progress. Start signs
 * in and sends the stored baby-status points; after a successful submit, pendingScoreCoroutine
 * later reconnects, refreshes and resubmits the last scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Prime31;

public class PlayGames : MonoBehaviour
{
    /// <summary>
    /// One leaderboard row. The strings hold display text from the service and numericPosition
    /// holds the raw rank. loaded is true only when the row is built with the constructor, so
    /// default slots read as empty.
    /// </summary>
    public struct LeaderboardEntry
    {
        public string position;
        public string name;
        public string points;

        public long numericPosition;

        public bool loaded;

        public LeaderboardEntry (long numPos, string pos, string n, string p)
        {
            numericPosition = numPos;

            position = pos;
            name = n;
            points = p;

            loaded = true;
        }
    };

    public class PlayGamesData : BaseData
    {
        public bool connected;

        /// <summary>
        /// The setter also calls change(); code that writes the connected field directly, as Start
        /// does, calls change() itself.
        /// </summary>
        public bool Connected {
            get {
                return connected;
            }
            set {
                connected = value;
                change();
            }
        }

        protected override void dataStream ()
        {
            dataBool(ref connected, "connectAtStart", true);
        }
    }

    // UNITY EDITOR VARIABLES
    // **********************

    // general
    public int leaderboardSize = 10;

    public string clientIdStandard;
    public string parentPointsLeaderboardStandard = "parent points";
    public string happinessPointsLeaderboardStandard = "happiness points";
    public string generalLeaderboardStandard = "general";

    public string parentPointsGameCenterLeaderboardStandard = "parent_points";
    public string happinessPointsGameCenterLeaderboardStandard = "happiness_points";
    public string generalGameCenterLeaderboardStandard = "general";

    public string clientIdGold;
    public string parentPointsLeaderboardGold = "parent points";
    public string happinessPointsLeaderboardGold = "happiness points";
    public string generalLeaderboardGold = "general";

    public string parentPointsGameCenterLeaderboardGold = "parent_points";
    public string happinessPointsGameCenterLeaderboardGold = "happiness_points";
    public string generalGameCenterLeaderboardGold = "general";

    // sync local leaderboard
    public float pendingScoreTime = 30.0f;

    // TimedUpdate
    public float updateTime = 30.0f;

    // EDITOR VARIABLES
    // ****************

    public PlayGames.LeaderboardEntry[] leaderboard { get; private set; }
    /// <summary>
    /// Rows collected by the load callbacks during one refresh. They are copied to leaderboard only
    /// if the refresh ends without error, and the field is then reset to null.
    /// </summary>
    protected LeaderboardEntry[] currentLeaderboard = null;

    /// <summary>
    /// Counts connect and disconnect coroutines in progress; isChangingState reports it as non-zero
    /// and pendingScoreCoroutine waits on it.
    /// </summary>
    protected int changingState = 0;
    /// <summary>
    /// True while one request coroutine owns the shared completion flags and error; the others wait
    /// for it before they start.
    /// </summary>
    protected bool operation = false;
    protected bool initialized = false;

    protected string userId = null;

    protected string error = null;

    protected bool completed = false;
    protected bool completedHappiness = false;
    protected bool completedParent = false;
    /// <summary>
    /// Counts leaderboard load results received, success or failure alike; refreshLeaderboard waits
    /// for it to reach 1 and then 2.
    /// </summary>
    protected int numericCompleted;

    protected bool pendingScore = false;
    protected bool setupPendingScore = false;

    protected long parentScore;
    protected long happinessScore;

    /// <summary>
    /// Game Center sign-in state set by the static callbacks; connect and disconnect wait while
    /// iosAuthenticating is true.
    /// </summary>
    protected static bool iosAuthenticated = false;
    protected static bool iosAuthenticating = false;
    protected static string iosAuthenticatedError = string.Empty;

    protected bool started = false;

    public static bool firstSetupDone = false;

    protected bool inSendTimedPoints = false;
    protected bool pendingTimedPoints = false;
    protected long pendingTimedParentPoints = 0;
    protected long pendingTimedHappyPoints = 0;

    public string playGamesDataString = "playGames";
    public string babyStatusDataString = "babyStatus";
    protected PlayGamesData playGamesData;

    public long playerPosition = -1;

    /// <summary>
    /// Static, so the score filter in sendPoints outlives instances. The current values are the
    /// last ones a submit callback confirmed, and the new values are the highest requested so far.
    /// currentTotalPoints starts at 0 while the others start at -1.
    /// </summary>
    static long currentParentPoints = -1;
    static long currentHappinessPoints = -1;

    static long newParentPoints = -1;
    static long newHappynessPoints = -1;
    static long newTotalPoints = -1;

    static long currentTotalPoints = 0;

    /// <summary>
    /// These properties return the Gold settings, and every request below goes through them.
    /// </summary>
    public string clientId {
        get {
            return clientIdGold;
        }
    }
    public string parentPointsLeaderboard {
        get {
            return parentPointsLeaderboardGold;
        }
    }
    public string happinessPointsLeaderboard {
        get {
            return happinessPointsLeaderboardGold;
        }
    }
    public string generalLeaderboard {
        get {
            return generalLeaderboardGold;
        }
    }

    public string parentPointsGameCenterLeaderboard {
        get {
            return parentPointsGameCenterLeaderboardGold;
        }
    }
    public string happinessPointsGameCenterLeaderboard {
        get {
            return happinessPointsGameCenterLeaderboardGold;
        }
    }
    public string generalGameCenterLeaderboard {
        get {
            return generalGameCenterLeaderboardGold;
        }
    }

    protected void Awake ()
    {
        // connect, disconnect, sendPoints and refreshLeaderboard also call Awake; this flag
        // ensures the event handlers are subscribed only once.
        if (initialized)
            return;

        GPGManager.authenticationSucceededEvent += authenticationCallback;
        GPGManager.authenticationFailedEvent += failedCallback;
        GPGManager.submitScoreSucceededEvent += submitScoreCallback;
        GPGManager.submitScoreFailedEvent += submitScoreFailedCallback;
        GPGManager.loadScoresSucceededEvent += loadScoresCallback;
        GPGManager.loadScoresFailedEvent += loadScoresFailedCallback;

        leaderboard = null;

        initialized = true;
    }

    protected IEnumerator Start ()
    {
        // load data
        SwapScene scene = MySceneManager.getCurrent();

        playGamesData = (PlayGamesData) scene.data[playGamesDataString].data;
        // The stored connect flag is set to true before the check below, so here the connection
        // attempt depends only on clientId.
        playGamesData.connected = true;
        playGamesData.change();

        if (clientId != string.Empty && playGamesData.connected) {

            BabyStatusData bsData = (BabyStatusData) scene.data[babyStatusDataString].data;

            // force makes a failed silent sign-in fall back to an interactive one; the empty
            // handler ignores failures.
            yield return StartCoroutine(connect((string err) => {}, true));

            // started must be true before sendPoints runs, because its coroutine returns at once
            // while started is false.
            started = true;

            sendPoints(bsData.parentPoints, bsData.happyPoints);
        }

        // Reached on both paths, so later submits get past the started check even when no
        // connection was attempted; they then stop at the isConnected check.
        started = true;

        playGamesData.change();

        yield break;
    }

    public static void firstSetup (string cid)
    {
        if (firstSetupDone)
            return;

        firstSetupDone = true;
    }

    public IEnumerator connect (Action<string> err, bool force = false)
    {
        Awake();

        firstSetup(clientId);

        // Waits while another sign-in, submit or refresh holds operation, so they never share the
        // completed and error fields.
        while (operation || iosAuthenticating)
            yield return null;

        changingState++;
        operation = true;

        completed = false;

        // Either authenticationCallback or failedCallback ends this wait by setting completed and
        // error.
        PlayGameServices.attemptSilentAuthentication();

        while (!completed)
            yield return null;

        // With force, a failed silent sign-in falls back to PlayGameServices.authenticate, which
        // completes through the same callbacks.
        if (force) {
            if (error != null || !isConnected()) {
                completed = false;

                PlayGameServices.authenticate();

                while (!completed)
                    yield return null;
            }
        }

        // Released before the refresh, which waits for operation to be false and then takes it
        // itself.
        operation = false;

        // On failure err receives a non-null string, which is empty when the user is signed out
        // without an error. On success err is called only through refreshLeaderboard, with that
        // refresh's error.
        if (error != null || !isConnected())
            err(error != null ? error : string.Empty);
        else {
            SendMessageUpwards("startDataSync", false, SendMessageOptions.DontRequireReceiver);

            yield return StartCoroutine("refreshLeaderboard", err);
        }

        changingState--;
    }

    public IEnumerator disconnect ()
    {
        Awake();

        changingState++;

        // changingState is raised first; the loop waits while another change is in flight.
        while (changingState > 1 || operation || iosAuthenticating)
            yield return null;

        // No callback is awaited; changingState is released as soon as sign-out is requested.
        PlayGameServices.signOut();

        changingState--;
    }

    public void sendTimedPoints (long parentPoints, long happyPoints)
    {
        // Only the latest values are kept. If the loop is already running, it picks them up on its
        // next pass instead of a second loop being started.
        pendingTimedPoints = true;
        pendingTimedParentPoints = parentPoints;
        pendingTimedHappyPoints = happyPoints;

        if (!inSendTimedPoints) {
            inSendTimedPoints = true;
            StartCoroutine(sendTimedPointsCoroutine());
        }
    }

    protected IEnumerator sendTimedPointsCoroutine ()
    {
        // Sends the stored values, then sleeps updateTime seconds; each pass still goes through
        // the score filter in sendPoints.
        while (pendingTimedPoints) {

            sendPoints(pendingTimedParentPoints, pendingTimedHappyPoints);

            yield return new WaitForSeconds(updateTime);
        }

        inSendTimedPoints = false;
    }

    public bool isConnected ()
    {
        return PlayGameServices.isSignedIn();
    }

    public bool isChangingState ()
    {
        return changingState != 0;
    }

    public void sendPoints (long parentPoints, long happinessPoints)
    {
        // Skips the submit unless all three values beat the last confirmed ones. Example: with the
        // initial -1, -1 and 0, sendPoints(5, 3) passes and sets the new values to 5, 3 and 8.
        // Once the callbacks confirm them, sendPoints(5, 4) returns because 5 <= 5. On a fresh
        // start, sendPoints(0, 0) returns because 0 <= 0.
        if (parentPoints <= currentParentPoints || happinessPoints <= currentHappinessPoints || parentPoints+happinessPoints <= currentTotalPoints)
            return ;

        // The new values are only ever raised, so a confirming callback records the highest value
        // requested so far.
        if (parentPoints > newParentPoints)
            newParentPoints = parentPoints;

        if (happinessPoints > newHappynessPoints)
            newHappynessPoints = happinessPoints;

        if (parentPoints+happinessPoints > newTotalPoints)
            newTotalPoints = parentPoints+happinessPoints;

        StartCoroutine(sendPoints (parentPoints, happinessPoints, (string err) => {}));
    }

    public IEnumerator sendPoints (long parentPoints, long happinessPoints, Action<string> err)
    {
        // Before Start has finished, the request fails at once with an empty error.
        if (!started) {
            err(string.Empty);

            yield break;
        }

        Awake();

        while (operation)
            yield return null;

        if (!isConnected()) {
            err(string.Empty);

            yield break;
        }

        operation = true;
        error = null;

        // terminateScore sets completedParent or completedHappiness by leaderboard id, and sets
        // completed for any other id, so the three submits run strictly one after another.
        completed = completedHappiness = completedParent = false;

        PlayGameServices.submitScore(parentPointsLeaderboard, parentPoints, string.Empty);

        while (!completedParent)
            yield return null;

        PlayGameServices.submitScore(happinessPointsLeaderboard, happinessPoints, string.Empty);

        while (!completedHappiness)
            yield return null;

        // The general leaderboard receives the sum; for example, 5 and 3 submit 8.
        PlayGameServices.submitScore(generalLeaderboard, parentPoints + happinessPoints, string.Empty);

        while (!completed)
            yield return null;

        if (error == null) {
            parentScore = parentPoints;
            happinessScore = happinessPoints;

            // A successful submit stores the scores and starts pendingScoreCoroutine once; a
            // negative pendingScoreTime disables it. A failure stops the coroutine by name and
            // clears pendingScore.
            if (!pendingScore && pendingScoreTime >= 0) {   // pending time if less than 0 means never
                pendingScore = true;

                StartCoroutine("pendingScoreCoroutine");
            }
        } else {
            StopCoroutine("pendingScoreCoroutine");
            pendingScore = false;
        }

        setupPendingScore = false;

        operation = false;

        err(error);
    }

    protected void normalizeLeaderboard ()
    {
        if (currentLeaderboard == null) {
            // The array has leaderboardSize + 1 slots. Ranks 1 to leaderboardSize use their own
            // index, and slot 0 stays empty.
            currentLeaderboard = new LeaderboardEntry[leaderboardSize+1];

            for (int i = 0; i < leaderboardSize+1; i++) {
                currentLeaderboard[i].loaded = false;
            }
        }
    }

    public IEnumerator refreshLeaderboard (Action<string> err)
    {
        Awake();

        // Reset before waiting; loadScoresCallback sets it when the signed-in user appears in the
        // results, otherwise it stays -1.
        playerPosition = -1;

        while (operation)
            yield return null;

        if (!isConnected()) {
            err(string.Empty);

            yield break;
        }

        operation = true;
        error = null;
        numericCompleted = 0;

        normalizeLeaderboard();

        // The general leaderboard is loaded twice with a different final flag. Every success or
        // failure callback increments numericCompleted, so the waits for 1 and 2 pair with these
        // two requests.
        PlayGameServices.loadScoresForLeaderboard(generalLeaderboard, GPGLeaderboardTimeScope.AllTime, false, false);

        while (numericCompleted < 1)
            yield return null;

        PlayGameServices.loadScoresForLeaderboard(generalLeaderboard, GPGLeaderboardTimeScope.AllTime, false, true);

        while (numericCompleted < 2)
            yield return null;

        operation = false;

        // A failed refresh leaves the previous leaderboard in place.
        if (error == null)
            leaderboard = currentLeaderboard;

        currentLeaderboard = null;

        err(error);
    }

    // AUTHENTICATION CALLBACK
    // ***********************

    // IOS

    protected static void gameCenterPlayerAuthenticated ()
    {
        // The static Game Center callbacks update only the static sign-in state; clearing
        // iosAuthenticating releases the waits in connect and disconnect.
        iosAuthenticatedError = null;
        iosAuthenticated = true;
        iosAuthenticating = false;
    }

    protected static void gameCenterPlayerFailedToAuthenticate (string error)
    {
        iosAuthenticatedError = error;
        iosAuthenticated = false;
        iosAuthenticating = false;
    }

    protected void authenticationCallback (string uId)
    {
        // A sign-in while a resubmission is pending sets setupPendingScore, which ends the timed
        // wait in pendingScoreCoroutine early.
        setupPendingScore = pendingScore;

        userId = uId;

        completed = true;
        error = null;
    }

    protected void failedCallback (string e)
    {
        completed = true;
        // A null message becomes an empty string so that error is non-null and connect sees the
        // failure.
        error = e != null ? e : string.Empty;
    }

    // SCORE CALLBACK
    // **************

    protected void terminateScore (string leaderboardId)
    {
        // Any id other than the parent and happiness leaderboards counts as the general one and
        // sets completed.
        if (leaderboardId == parentPointsLeaderboard) {
            completedParent = true;
        }
        else if (leaderboardId == happinessPointsLeaderboard) {
            completedHappiness = true;
        }
        else {
            completed = true;
        }
    }

    protected void gameCenterReportScoreFailed (string e)
    {
        error = e;

        // Counts toward numericCompleted, the counter refreshLeaderboard waits on; unlike the load
        // failure handlers, it overwrites error.
        numericCompleted++;
    }

    protected void gameCenterReportScoreFinished (string dummy)
    {
        numericCompleted++;
    }

    protected void submitScoreCallback (string leaderboardId, Dictionary<string, object> metadata)
    {
        // The confirmed value is the highest one requested through sendPoints, not necessarily the
        // score sent in this submit.
        if (leaderboardId == parentPointsLeaderboard)
            currentParentPoints = newParentPoints;

        if (leaderboardId == happinessPointsLeaderboard)
            currentHappinessPoints = newHappynessPoints;

        if (leaderboardId == generalLeaderboard)
            currentTotalPoints = newTotalPoints;

        terminateScore(leaderboardId);
    }
    
    protected void submitScoreFailedCallback (string leaderboardId, string e)
    {
        terminateScore(leaderboardId);

        // Keeps the first error of a submit sequence; a null message becomes empty so the failure
        // still registers.
        error = error ?? e ?? string.Empty;
    }

    // RETRIEVE CALLBACK
    // *****************

    protected void loadScoresCallback (List<GPGScore> points)
    {
        numericCompleted++;

        // Creates the array if the refresh has already cleared it or never built it.
        normalizeLeaderboard();

        foreach (GPGScore p in points) {
            // Rows ranked 1 to leaderboardSize go to their rank slot if it is still empty, so the
            // first load's row wins. The signed-in player's row is always written: to its rank
            // slot if in range, otherwise to the last slot. Example: with leaderboardSize 10 and
            // the player ranked 57, slot 10 is replaced by the player's row and playerPosition
            // becomes 57.
            int position = leaderboardSize;
            bool doInsert = false;

            if (p.rank <= leaderboardSize && p.rank >= 1) {
                position = (int) p.rank;

                if (!currentLeaderboard[(int) p.rank].loaded)
                    doInsert = true;
            }

            if (p.playerId == userId) {
                playerPosition = p.rank;
                doInsert = true;
            }

            if (doInsert)
                currentLeaderboard[position] = new LeaderboardEntry(p.rank, p.formattedRank, p.displayName, p.formattedScore);
        }
    }

    protected void gameCenterRetrieveScoresFailed (string e)
    {
        numericCompleted++;

        error = error == null ? e != null ? e : string.Empty : error;
    }

    protected void loadScoresFailedCallback (string leaderboardId, string e)
    {
        numericCompleted++;

        error = error == null ? e != null ? e : string.Empty : error;
    }

    protected IEnumerator pendingScoreCoroutine ()
    {
        yield return null;

        while (pendingScore) {
            // Each pass waits pendingScoreTime seconds, or less if a sign-in sets
            // setupPendingScore, and then waits for connects and disconnects to finish.
            float time = Time.time;

            while (Time.time - time < pendingScoreTime && !setupPendingScore)
                yield return null;

            while (isChangingState())
                yield return null;

            // success starts as the sign-in state. If the user is signed out while the connect
            // flag is set, connect is forced. Its handler sets success to false on failure; on
            // success it is reached through the refresh inside connect, which reports a null
            // error.
            bool success = isConnected();

            if (!isConnected() && playGamesData.connected) {
                yield return StartCoroutine(connect((string err) => {success = err == null;}, true));
            }

            if (success) {
                yield return StartCoroutine(refreshLeaderboard((string err) => {success = err == null;}));
            }
            if (success) {
                // The handler sets pendingScore to true only on error, so a successful pass ends
                // the loop at the check below.
                yield return StartCoroutine(sendPoints(parentScore, happinessScore, (string err) => { pendingScore = err != null; }));
            }

            if (!pendingScore)
                break;

            // After a sign-in during a pending resubmission, the flag is consumed and the stored
            // connect flag is set back to true with change().
            if (setupPendingScore) {
                setupPendingScore = false;

                if (!playGamesData.connected) {
                    playGamesData.connected = true;
                    playGamesData.change();
                }
            }
        }
    }
}
