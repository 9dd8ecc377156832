/*
 * Provides the base for the timed challenges FirstSteps launches during the walk, plus a balance
 * challenge built on it. Enabling a minigame restarts MinigameBase: Setup, an initial wait, the
 * subclass's Minigame coroutine, then Failure if success was never reported. Success and Failure
 * notify FirstSteps.MinigameCompleted and schedule Disable, whose OnDisable stops coroutines and
 * calls CleanUp. Helpers place UI copies randomly without overlap and drive two baby animator
 * floats.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class FirstStepsMinigame : MonoBehaviour
{
    public float initialWait = 0.2f;
    public float endWaitSuccess = 0.1f;
    public float endWaitFailure = 0.1f;

    public UnityEvent onEnable;
    public UnityEvent onDisable;
    public UnityEvent onSuccess;
    public UnityEvent onFailure;

    public int minigameIndex;

    /// <summary>
    /// Cleared at the start of each round; the balance loop runs until it turns true.
    /// </summary>
    private bool success = true;

    /// <summary>
    /// Found lazily on the parent chain, so a minigame must sit under a FirstSteps object.
    /// </summary>
    protected FirstSteps FirstSteps
    {
        get
        {
            if (!firstSteps)
                firstSteps = GetComponentInParent<FirstSteps>();
            return firstSteps;
        }
    }
    protected FirstSteps firstSteps;

    protected int Difficulty { get { return FirstSteps.Difficulty; } }

    protected Animator BabyAnimator { get { return FirstSteps.BabyAnimator; } }

    public bool HasSuccess { get { return success; } }

    /// <summary>
    /// Reads and writes the animator float named by xParameter, which SetupEquilibriumParameters
    /// must set first.
    /// </summary>
    public float EquilibriumX
    {
        get
        {
            return BabyAnimator.GetFloat(xParameter);
        }
        set
        {
            BabyAnimator.SetFloat(xParameter, value);
        }
    }

    public float EquilibriumY
    {
        get
        {
            return BabyAnimator.GetFloat(yParameter);
        }
        set
        {
            BabyAnimator.SetFloat(yParameter, value);
        }
    }

    protected virtual void OnEnable()
    {
        // Stopping first makes re-enabling restart the round from Setup.
        StopAllCoroutines();
        StartCoroutine("MinigameBase");
        onEnable.Invoke();
    }

    protected IEnumerator MinigameBase()
    {
        success = false;
        // Drops a Disable still pending from the previous round so it cannot end this one.
        CancelInvoke("Disable");
        Setup();
        yield return new WaitForSeconds(initialWait);
        yield return StartCoroutine("Minigame");
        // A Minigame coroutine that ends without calling Success is treated as a failure.
        if (!success) Failure();
    }

    protected abstract IEnumerator Minigame();

    protected virtual void OnDisable()
    {
        onDisable.Invoke();
        StopAllCoroutines();
        CancelInvoke("Disable");
        CleanUp();
    }

    protected virtual void Setup() { }

    public void Success()
    {
        success = true;
        OnSuccess();
        // FirstSteps is notified before the event fires, and the component disables itself
        // endWaitSuccess seconds later.
        FirstSteps.MinigameCompleted(true);
        onSuccess.Invoke();
        Invoke("Disable", endWaitSuccess);
    }

    public void Failure()
    {
        success = false;
        OnFailure();
        FirstSteps.MinigameCompleted(false);
        onFailure.Invoke();
        Invoke("Disable", endWaitFailure);
    }

    protected virtual void OnSuccess() { }
    protected virtual void OnFailure() { }

    protected void Disable()
    {
        enabled = false;
    }

    protected virtual void CleanUp()
    {

    }

    protected static System.Random r = new System.Random();

    /// <summary>
    /// Subtracts the element's scaled size from the area so it fits. With area width 100, pivot 0.5
    /// and a 20-wide element, x falls in [-40, 40) around the area's rect center.
    /// </summary>
    protected Vector2 PickRandomPosition(Component component, RectTransform area)
    {
        Vector2 size;
        {
            var rect = component.rectTransform().rect;
            size = rect.size * (Vector2)component.transform.localScale;
        }

        Rect placementArea;
        {
            placementArea = new Rect(area.rect.center, area.rect.size - size);
        }

        return new Vector2((float)(r.NextDouble() - area.pivot.x) * placementArea.size.x + placementArea.xMin, (float)(r.NextDouble() - area.pivot.y) * placementArea.size.y + placementArea.yMin);
    }

    /// <summary>
    /// Both rectangles use a's scaled size, with each localPosition as the corner.
    /// </summary>
    protected bool Overlapping(RectTransform a, RectTransform b)
    {
        var sizeOverScale = a.rect.size * (Vector2)a.transform.localScale;
        return new Rect(a.localPosition, sizeOverScale).Overlaps(new Rect(b.localPosition, sizeOverScale));
    }

    protected IEnumerator RandomPlacements<T>(T component, RectTransform area, int number, float timeBetween, System.Action<int, T> setupPlacement) where T : Component
    {
        List<T> currentPlacements = new List<T>();
        for (int i = 0; i < number; i++)
        {
            var placement = Instantiate(component, area);
            do
            {
                placement.rectTransform().anchoredPosition = PickRandomPosition(component, area);
            } while (currentPlacements.Count() != 0 && currentPlacements.Any((a) => Overlapping(a.rectTransform(), placement.rectTransform())));

            // Called with the copy's index and instance, before the optional wait.
            setupPlacement(i, placement);
            currentPlacements.Add(placement);

            if (timeBetween > 0)
                yield return new WaitForSeconds(timeBetween);
        }
    }

    protected void SetupEquilibriumParameters(string xParam, string yParam)
    {
        xParameter = xParam;
        yParameter = yParam;
    }

    protected void ResetEquilibrium()
    {
        EquilibriumX = 0;
        EquilibriumY = 0;
    }

    private string xParameter;
    private string yParameter;
}

public class FirstStepsMinigameArrows : FirstStepsMinigame
{
    public string equilibriumXParam = "FirstSteps/EquilibriumX";
    public string equilibriumYParam = "FirstSteps/EquilibriumY";
    public DifficultySettings[] difficultySettings;
    protected DifficultySettings settings;

    /// <summary>
    /// Added to the restoring force every frame; ManageEquilibrium zeroes it at the start of a
    /// round.
    /// </summary>
    public Vector2 ExternalForce { get; set; }

    public float Size { get { return settings.size; } }

    public void SetupHorizontalForce(float force)
    {
        ExternalForce = Vector2.right * force;
    }

    public void SetupVerticalForce(float force)
    {
        ExternalForce = Vector2.up * force;
    }

    public void SetupZeroForce()
    {
        ExternalForce = Vector3.zero;
    }

    protected override void CleanUp()
    {
        ResetEquilibrium();
    }

    private Vector2 randomForce;
    protected Vector2 currentPosition;
    protected Vector2 currentSpeed;

    private IEnumerator ManageEquilibrium()
    {
        // A random direction with a magnitude between min and max.
        var randomVector = new System.Func<float, float, Vector2>((min, max) =>
        {
            Vector2 n = new Vector2(2f * (float)r.NextDouble() - 1f, 2f * (float)r.NextDouble() - 1f);
            return n.normalized * Mathf.Lerp(min, max, (float)r.NextDouble());
        });

        // Starts at a random offset whose length lies between the minimum and maximum initial
        // position.
        currentPosition = randomVector(settings.minInitialPosition, settings.maxInitialPosition);
        currentSpeed = Vector2.zero;

        randomForce = randomVector(settings.minRandomAcceleration, settings.maxRandomAcceleration);
        ExternalForce = Vector2.zero;
        while (!HasSuccess)
        {
            var randomAcceleration = randomVector(settings.minRandomAcceleration, settings.maxRandomAcceleration);
            randomForce = Vector2.Lerp(randomForce, randomAcceleration, settings.randomChangeRate * Time.deltaTime);

            // Leaving the square of half-width settings.size on either axis fails the round;
            // inside it the animator receives the position divided by size, in -1..1.
            if (Mathf.Abs(currentPosition.x / settings.size) > 1 || Mathf.Abs(currentPosition.y / settings.size) > 1)
            {
                Failure();
                yield break;
            }
            EquilibriumX = currentPosition.x / settings.size;
            EquilibriumY = currentPosition.y / settings.size;

            // The force is proportional to the offset and in the same direction, so with factor
            // 0.1 an offset of 0.3 accelerates 0.03 further outward.
            var internalForce = settings.internalForce * currentPosition;
            var currentForce = ExternalForce + internalForce;
            // Position advances with the previous speed before the speed is updated.
            currentPosition += currentSpeed * Time.deltaTime;
            currentSpeed += currentForce * Time.deltaTime;
            yield return null;
        }
    }

    protected override void Setup()
    {
        base.Setup();
        SetupEquilibriumParameters(equilibriumXParam, equilibriumYParam);
        ResetEquilibrium();
        // Difficulty beyond the table uses the last entry: difficulty 5 with 3 entries picks entry
        // 2.
        settings = difficultySettings[Mathf.Min(Difficulty, difficultySettings.Length - 1)];
    }

    protected override IEnumerator Minigame()
    {
        // The balance loop runs alongside this timer; surviving settings.time calls Success, which
        // also ends the loop through HasSuccess.
        StartCoroutine(ManageEquilibrium());
        yield return new WaitForSeconds(settings.time);
        Success();
    }

    /// <summary>
    /// One entry per difficulty level; time is the seconds to survive and size the half-width of
    /// the allowed square.
    /// </summary>
    [System.Serializable]
    public class DifficultySettings
    {
        public float time = 10;
        public float sensitivity = .1f;
        public float internalForce = .1f;
        public float minInitialPosition = .2f;
        public float maxInitialPosition = .4f;
        public float minRandomAcceleration = .1f;
        public float maxRandomAcceleration = .2f;
        public float randomChangeRate = .1f;
        public float size = 1;
    }
}
