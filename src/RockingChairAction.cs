/*
 * Runs a rocking-chair mini-game. setup(GameObject) instantiates a chair prefab, and
 * endPlayAnimation or startPlayAnimation launch the start() or stop() coroutines, each of which
 * makes its scene changes behind a camera fade. start() places the chair and the child, swaps the
 * visible objects and inputs, then runs anim(). anim() turns device tilt into a damped swing that
 * drives the chair animation's pose frame by frame. While the objective is unfinished, anim() also
 * shows the chair's coins one at a time in random order and counts each one reached by swinging,
 * and currentAnimation holds whichever of start or stop is running so the other can cancel it.
 */
using System.Linq;
using UnityEngine;

public class RockingChairAction : MonoBehaviour
{
    protected BackStack backStack;
    protected InputStack inputStack;
    /// <summary>
    /// Found under child on first use by changeState or stop().
    /// </summary>
    protected CharacterBase characterBase;

    public FullscreenFade fadeCamera;
    public float fadeTime = 1f;
    public Transform targetPosition;
    public Transform backTarget;
    public BarDragInfo[] bars;
    public PlayAnimation playAnimation;
    public Transform child;
    public InputObject[] inputs;
    public GameObject[] hideObjects;
    public GameObject[] showObjects;
    public PushableGUI[] pushableGUIs;
    public Objective objective;
    public TextMonitor coinMonitor;
    public AudioSource coinSound;

    public float coinsStartTime = 5f;
    public float coinsWaitTimeMin = 1f;
    public float coinsWaitTimeMax = 3f;
    public float coinsDurationTimeMin = 3f;
    public float coinsDurationTimeMax = 7f;

    public float endAfter = 5f;
    public float accelerationMultiplier = 1f;
    public float accelerationLimit = 0.1f;
    public float globalAccelerationLimit = 1f;
    public float friction = 0.15f;
    public float globalSpeedLimit = 0.3f;
    public float proportionalConstant = 1f;
    public float smoothPower = 0.3f;
    public int coinNumber = 10;

    /// <summary>
    /// The chair component inside the instance; its coins, rocker, babyPosition and animation feed
    /// every later step.
    /// </summary>
    protected RockingChairInGame currentRockingChair;
    protected System.Collections.IEnumerator currentAnimation;
    /// <summary>
    /// One random source shared by the coin shuffle and the per-coin timing fractions.
    /// </summary>
    protected System.Random r = new System.Random();
    public Ciuccio[] ciucci;

    protected GameObject rockingChairBase;
    protected Animation rockingAnimation;
    protected AnimationState animationState;

    /// <summary>
    /// Swing as the animation's normalized time: 0 and 1 are the extremes, and 0.5 is the centre,
    /// where the spring force in anim() is zero.
    /// </summary>
    protected float position;

    /// <summary>
    /// Fixed in start() from the objective, so a chair whose objective is already done swings
    /// without showing or counting coins.
    /// </summary>
    protected bool withCoins;

    protected float currentAccelerometer()
    {
        // The negated sideways tilt of the device is the only input to the swing.
        return -Input.acceleration.x;
    }

    protected void Start()
    {
        backStack = BackStack.getBackStack();
        SwapScene scene = SwapScene.GetScene(transform);
        inputStack = scene.inputStack;
    }

    public void setup(GameObject rockingChair)
    {
        // The instance stays inactive until start(), and stop() destroys it, so this must run
        // again before each new session.
        rockingChairBase = Instantiate(rockingChair);
        currentRockingChair = rockingChairBase.GetComponentInChildren<RockingChairInGame>();
        rockingChairBase.SetActive(false);
    }

    protected void endPlayAnimation(bool reverse)
    {
        // Only a forward play starts the session; the end of a reverse play is ignored.
        if (reverse) return;
        if (currentAnimation != null) StopCoroutine(currentAnimation);
        currentAnimation = start();
        StartCoroutine(currentAnimation);
    }

    protected void startPlayAnimation(bool reverse)
    {
        // Stops the physics loop, which start() runs by name; start and stop, run from an
        // IEnumerator, are stopped below.
        StopCoroutine("anim");
        if (!reverse) return;
        if (currentAnimation != null) StopCoroutine(currentAnimation);
        currentAnimation = stop();
        StartCoroutine(currentAnimation);
    }

    /// <summary>
    /// Moves fadeCamera.factor from 0 to 1 over fadeTime seconds, or from 1 to 0 when fadeIn is
    /// false, waiting a frame before each step; with fadeTime 1, at 0.25 s the factor is 0.25
    /// fading in and 0.75 fading out.
    /// </summary>
    protected System.Collections.IEnumerator fade(bool fadeIn = true)
    {
        float time = Time.time;
        while (true)
        {
            yield return null;
            float t = Mathf.Clamp((Time.time - time) / fadeTime, 0f, 1f);
            if (!fadeIn) t = Mathf.Clamp(1f - t, 0f, 1f);
            fadeCamera.factor = t;
            if ((t >= 1f && fadeIn != false) || (t <= 0f && !fadeIn)) break;
        }
    }

    protected System.Collections.IEnumerator coins()
    {
        // Random sort keys shuffle the chair's coins, and each coin then gets its own random
        // fractions for wait and duration.
        RockingChairCoin[] shuffledCoins = currentRockingChair.coins.OrderBy(x => r.Next()).ToArray();
        float[] shuffledTimes = shuffledCoins.Select(x => (float)r.NextDouble()).ToArray();
        float[] shuffledDurations = shuffledCoins.Select(x => (float)r.NextDouble()).ToArray();

        for (int i = 0; i < shuffledCoins.Length; i++)
        {
            Coin coin = new Coin();
            coin.coin = shuffledCoins[i];
            // A fraction maps into the configured range: 0.5 gives a 2 s wait with the defaults 1
            // to 3, and a 5 s duration with 3 to 7.
            coin.time = Mathf.Lerp(coinsWaitTimeMin, coinsWaitTimeMax, shuffledTimes[i]);
            coin.duration = Mathf.Lerp(coinsDurationTimeMin, coinsDurationTimeMax, shuffledDurations[i]);
            // Each Coin is yielded boxed, and anim() casts Current back to Coin.
            yield return coin;
        }
    }

    protected void setup(bool show)
    {
        // Hide other objects
        foreach (GameObject go in hideObjects) go.SetActive(!show);
        foreach (GameObject go in showObjects) go.SetActive(show);

        changeState(show);

        foreach (PushableGUI p in pushableGUIs)
        {
            if (show)
            {
                p.nextShowTime = 0;
                p.nextShowCount = 2;
            }
            p.enabled = !show;
        }
    }

    protected void changeState(bool show)
    {
        if (characterBase == null)
        {
            characterBase = child.GetComponentInChildren<CharacterBase>();
        }

        // The state is read into a local, changed and written back as a whole before the animation
        // is rebuilt.
        CharacterBase.State state = characterBase.state;
        state.rocking = show;
        state.rocker = currentRockingChair.rocker;
        characterBase.state = state;
        characterBase.setupAnimationNow();
    }

    protected void setupPosition(float p)
    {
        position = p;
        // The clip is queued at speed 0, so the pose follows position only through this explicit
        // sample.
        animationState.normalizedTime = p;
        rockingAnimation.Sample();
    }

    protected System.Collections.IEnumerator start()
    {
        StopCoroutine("goBackLater");

        // The child's current parent is remembered so that stop() can put it back.
        backTarget = child.parent;
        // The chair and child are moved only once the fade fully covers the view.
        yield return StartCoroutine(fade());
        rockingChairBase.SetActive(true);

        foreach(Ciuccio ciuccio in ciucci)
        {
            ciuccio.delete();
        }

        Transform t = currentRockingChair.transform;
        t.parent = targetPosition;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;

        child.parent = currentRockingChair.babyPosition;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;

        setup(true);
        inputStack.disableInputs(inputs, true);
        inputStack.rescan();

        foreach (BarDragInfo bar in bars) bar.instantExpansion();
        rockingAnimation = currentRockingChair.rockingAnimation;
        // Speed 0 freezes playback, and setupPosition(0.5f) then samples the centre pose.
        animationState = rockingAnimation.PlayQueued(rockingAnimation.clip.name, QueueMode.CompleteOthers);
        animationState.speed = 0f;
        setupPosition(0.5f);
        withCoins = !objective.done;
        if (withCoins)
        {
            coinMonitor.extraPoints = 0;
            coinMonitor.alternativeTotal = currentRockingChair.coins.Length;
            coinMonitor.alternativeMode = true;
            coinMonitor.refreshFast();
        }
        // Stopping by name first keeps a single physics loop even if start() runs twice.
        StopCoroutine("anim");
        StartCoroutine("anim");
        yield return StartCoroutine(fade(false));
    }

    protected System.Collections.IEnumerator stop()
    {
        yield return StartCoroutine(fade());

        child.parent = backTarget;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;

        if (characterBase == null)
        {
            characterBase = child.GetComponentInChildren<CharacterBase>();
        }
        CharacterBase.State state = characterBase.state;
        state.rocking = false;
        characterBase.goAwake(false, state);
        characterBase.setupAnimationNow();

        inputStack.enableInputs();
        inputStack.rescan();

        setup(false);

        if (withCoins)
        {
            coinMonitor.alternativeMode = false;
            // The monitor is finalized only if anim() marked the objective done, that is, once the
            // coin sequence ran out.
            if (objective.done)
            {
                coinMonitor.finalize();
            }
            coinMonitor.extraPoints = 0;
            coinMonitor.refreshFast();
            withCoins = false;
        }

        // Destroying the instance is why setup(GameObject) must run again before the next start().
        if (rockingChairBase != null) Destroy(rockingChairBase);
        StopCoroutine("anim");
        yield return StartCoroutine(fade(false));
    }

    protected void goBackLater()
    {
        backStack.goBack(playAnimation);
    }

    protected System.Collections.IEnumerator anim()
    {
        float time = Time.time;
        System.Collections.IEnumerator coinsEnumerator = coins();
        // With no coins, hasOtherCoins is false from the first frame, and the objective is marked
        // done at once.
        bool hasOtherCoins = coinsEnumerator.MoveNext();
        Coin currentCoin = new Coin();
        if (hasOtherCoins) currentCoin = (Coin)coinsEnumerator.Current;
        // currentTime is the elapsed time at which the current coin's wait begins; the first wait
        // starts after coinsStartTime.
        float currentTime = coinsStartTime;


        float v = 0f;
        float acc = 0f;

        while (true)
        {
            // Tilt is scaled and clamped to plus or minus accelerationLimit, then smoothed: with
            // smoothPower 0.3, 70% of each new reading enters acc.
            float newAcc = Mathf.Clamp(currentAccelerometer() * accelerationMultiplier, -accelerationLimit, accelerationLimit);
            acc = acc * smoothPower + newAcc * (1f - smoothPower);
            // A spring term pulls position toward 0.5 in proportion to its offset, and tilt adds
            // to it; at position 0.7 with constant 1 and acc 0.05, a = -0.2 + 0.05 = -0.15 before
            // clamping.
            float a = Mathf.Clamp(-(position - 0.5f) * proportionalConstant + acc, -globalAccelerationLimit, globalAccelerationLimit);
            v = Mathf.Clamp(v + a * Time.deltaTime, -globalSpeedLimit, globalSpeedLimit);
            // Friction shrinks the offset from the centre by a per-second factor: with 0.15, 85%
            // remains after one second, which at 60 fps is about 0.9973 per frame.
            float f = Mathf.Pow(1f - friction, Time.deltaTime);
            float p = Mathf.Clamp01((position - 0.5f + v * Time.deltaTime) * f + 0.5f);
            // Reaching either end zeroes the velocity, so no speed builds up against the clamp.
            if (p == 0 || p == 1) v = 0f;

            setupPosition(p);

            // The coin appears once elapsed time reaches currentTime plus its wait; with start 5,
            // wait 2 and duration 4, it shows from 7 s to 11 s unless it is reached first.
            if (hasOtherCoins && currentTime + currentCoin.time <= Time.time - time)
            {
                bool time_ended = currentTime + currentCoin.time + currentCoin.duration <= Time.time - time;
                // A front coin is reached at position >= coinPosition and a back coin at position
                // <= 1 - coinPosition; with 0.9 these are 0.9 and 0.1.
                bool position_ended = (currentCoin.coin.front && position >= currentCoin.coin.coinPosition) || (!currentCoin.coin.front && position <= (1f - currentCoin.coin.coinPosition));
                if (withCoins)
                {
                    currentCoin.coin.gameObject.SetActive(!time_ended && !position_ended);
                }
                if (withCoins)
                {
                    if (position_ended)
                    {
                        // A coin scores at most once, because reaching it also advances to the
                        // next coin below.
                        coinMonitor.extraPoints++;
                        coinSound.Play();
                    }
                }
                if (time_ended || position_ended)
                {
                    // The next wait counts from this coin's scheduled end, even when the coin was
                    // reached earlier.
                    currentTime += currentCoin.time + currentCoin.duration;
                    hasOtherCoins = coinsEnumerator.MoveNext();
                    if (hasOtherCoins) currentCoin = (Coin)coinsEnumerator.Current;
                }
            }

            // Running out of coins completes the objective, whether the coins were reached or
            // timed out.
            if (!hasOtherCoins && objective != null)
            {
                objective.done = true;
            }

            // The loop only ends when it is stopped by name.
            yield return null;
        }
    }

    /// <summary>
    /// One scheduled coin: its wait after the previous slot and how long it stays visible, both in
    /// seconds.
    /// </summary>
    protected struct Coin
    {
        public RockingChairCoin coin;
        public float time;
        public float duration;
    }
}
