/*
 * Runs a walking game in which a baby character roams inside this object's box collider under
 * randomized steering, while child minigames interrupt the walk and cost lives when failed.
 * OnEnable resets timers, lives and life icons, and picks one minigame, preferring those whose bit
 * in the objective's extraParam is still clear. Each Update first runs the start delay, then
 * either the end countdown or a random roll for starting the minigame. It then steers the baby and
 * pushes it back inside the box. Minigames report back through MinigameCompleted, which changes
 * lives, difficulty and the walking clock.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class FirstSteps : ExtendedMonoBehaviour, IBackStack
{
    [Header("AnimationController Settings")]
    public string baseTrigger = "FirstSteps";
    public string minigameNumberParameter = "Minigame";
    public string fallTrigger = "FirstSteps/Down";

    [Header("Baby Settings")]
    public Baby babyPrefab;
    public Transform babyStartingPosition;
    /// <summary>
    /// Offset in box-local x/z added to the baby's position before its distances to the box walls
    /// are measured.
    /// </summary>
    public Vector2 babyCircleDisplacement;

    [Header("UI Settings")]
    public RectTransform lifeContainer;
    public Animator lifeAnimator;

    [Header("Baby Movement Settings")]
    public float changeRateAtMaxSpeed = 1f;
    public float changeRateAtZeroSpeed = 5f;
    /// <summary>
    /// Once the turn angle reaches this many degrees, the previously chosen turning side is kept
    /// rather than recomputed.
    /// </summary>
    public float angleForWhichMaintainsCurvature = 90f;
    public float speedAttenuationChangeRateAtMaxSpeed = .1f;
    public float speedAttenuationChangeRateAtZeroSpeed = .2f;
    public float speedChangeRateAtMaxSpeed = .1f;
    public float speedChangeRateAtZeroSpeed = .2f;
    /// <summary>
    /// Floor for the randomly drifting target speed; the wall speed limit can still push the actual
    /// speed below it.
    /// </summary>
    public float minSpeedAtCenter = .5f;
    /// <summary>
    /// Exponent applied to speed before it is sent to the forward blend parameter, e.g. 0.5 becomes
    /// about 0.467 at 1.1.
    /// </summary>
    public float speedScalePower = 1.1f;

    [Header("Wall Avoidance Settings")]
    public float densityPowerNearBorders = 10f;
    public float fieldPowerAtBorders = 0.8f;
    /// <summary>
    /// Radius subtracted from every wall distance; a negative result means the baby overlaps that
    /// wall and Update shifts it back.
    /// </summary>
    public float babyRay = 1f;

    public string lifeShowTrigger = "Show";
    public string lifeHideTrigger = "Hide";

    /// <summary>
    /// Sets both the number of life icons created and the starting lives.
    /// </summary>
    public int numberOfMaxLives = 3;

    /// <summary>
    /// Walking-clock seconds before the first minigame may start.
    /// </summary>
    public float minigamesStartingTime = 5f;
    /// <summary>
    /// Walking-clock seconds needed to win; the clock only advances while walking normally outside
    /// a minigame.
    /// </summary>
    public float minigamesTotalTime = 120f;
    /// <summary>
    /// Extra seconds taken off the walking clock after a failed minigame, on top of
    /// minigamesMinimumDistance.
    /// </summary>
    public float additionalIncrementOnFailure = 2f;
    /// <summary>
    /// Countdown length after a win before onGameEnded fires.
    /// </summary>
    public float extraTimeWin = 4f;
    /// <summary>
    /// Countdown length after the last life is lost before onGameEnded fires.
    /// </summary>
    public float extraTimeLose = 4f;
    /// <summary>
    /// Only this many successful minigames are scheduled; after that the baby just walks until the
    /// clock reaches minigamesTotalTime.
    /// </summary>
    public int minigamesToDo = 4;

    [Header("Game Settings")]
    public ObjectiveCrawling objective;
    /// <summary>
    /// Seconds of standing still before onGameStarted fires and steering begins.
    /// </summary>
    public float extraTimeStart;
    /// <summary>
    /// Walking-clock gap required after each minigame, also reserved once per remaining minigame
    /// when computing the start deadline.
    /// </summary>
    public float minigamesMinimumDistance;

    /// <summary>
    /// Assigning lives animates only the icons whose threshold is crossed: going from 3 to 2 hides
    /// icon 3 alone. Reaching 0 starts the lose countdown, which also stops minigame scheduling in
    /// Update.
    /// </summary>
    protected int Lives
    {
        get
        {
            return lives;
        }
        set
        {
            for (int i = 1; i <= numberOfMaxLives; i++)
            {
                if (lives >= i && value < i)
                {
                    livesAnimators[i - 1].ResetTrigger(lifeShowTrigger);
                    livesAnimators[i - 1].SetTrigger(lifeHideTrigger);
                }
                else if (lives < i && value > i)
                {
                    livesAnimators[i - 1].ResetTrigger(lifeHideTrigger);
                    livesAnimators[i - 1].SetTrigger(lifeShowTrigger);
                }
            }
            lives = value;
            if (lives == 0)
            {
                gameRemainingTime = extraTimeLose;
                onLose.Invoke();
            }
        }
    }

    [Header("Events")]
    public UnityEvent onEnable;
    public UnityEvent onDisable;
    public UnityEvent onGameStarted;
    public UnityEvent onWin;
    public UnityEvent onLose;
    public UnityEvent onGameEnded;

    /// <summary>
    /// Shared random source for steering, speed drift and minigame selection and timing.
    /// </summary>
    private System.Random r = new System.Random();
    private Baby baby;
    private Animator babyAnimator;
    private BoxCollider box;
    /// <summary>
    /// Desired heading, blended each frame from random noise and the wall field.
    /// </summary>
    private Vector2 direction;
    /// <summary>
    /// Turning side remembered for large turns.
    /// </summary>
    private bool leftCurvature = true;
    /// <summary>
    /// Whether the previous frame had its heading forced by a wall.
    /// </summary>
    private bool inBorders;

    /// <summary>
    /// Normalized speed, kept between 0 and the wall speed limit of 1 or less.
    /// </summary>
    private float speed = 1f;
    private float angle;

    /// <summary>
    /// Backing field; OnEnable writes it directly so no icon animation plays on reset.
    /// </summary>
    private int lives = 3;

    private bool inPlay;

    /// <summary>
    /// Hidden serialized values: animator parameter names and the ranges used to scale angle and
    /// speed into blend tree values; curvatureRay also shrinks the usable area and scales the wall
    /// speed limit.
    /// </summary>
    [SerializeField, HideInInspector] protected string forwardParameter;
    [SerializeField, HideInInspector] protected string sideParameter;
    [SerializeField, HideInInspector] protected float maximumCurvature;
    [SerializeField, HideInInspector] protected float curvatureRay;
    [SerializeField, HideInInspector] protected float maximumSpeedBlendTree;
    [SerializeField, HideInInspector] protected float maximumAngleBlendTree;

    /// <summary>
    /// World height of the baby's animator captured in OnEnable and reimposed every Update.
    /// </summary>
    private float startingPositionY;

    /// <summary>
    /// Lazily instantiates the prefab under babyStartingPosition and lowers it by its
    /// VerticalDisplacement; without a prefab it yields null.
    /// </summary>
    private Baby Baby
    {
        get
        {
            if (!babyPrefab) return null;
            if (!baby)
            {
                baby = baby ?? Instantiate(babyPrefab, babyStartingPosition);
                var p = baby.transform.position;
                p.y -= baby.VerticalDisplacement;
                baby.transform.position = p;
                if (!baby) return null;
                baby.setupClothes = true;
                baby.enabled = true;
            }
            return baby;
        }
    }

    private FirstStepsMinigame[] minigames;

    /// <summary>
    /// Tears down the session: disables every minigame, then destroys the baby and the life icons.
    /// babyAnimator is cleared so the next OnEnable fetches it from the freshly created baby; the
    /// minigames array is kept and reused.
    /// </summary>
    private void OnDisable()
    {
        foreach (var minigame in minigames)
            minigame.enabled = false;
        onDisable.Invoke();

        if (baby) Destroy(baby.gameObject);
        baby = null;
        foreach (var animator in livesAnimators)
            if (animator) Destroy(animator.gameObject);
        livesAnimators = null;

        babyAnimator = null;
    }

    /// <summary>
    /// Toggled by FirstStepsWalkingNormal and FirstStepsNotWalkingNormal; gates both the walking
    /// clock and movement speed.
    /// </summary>
    private bool isWalkingNormal;
    /// <summary>
    /// Walking clock in seconds; MinigameCompleted can move it backwards.
    /// </summary>
    private float minigamesTime;
    private int minigamesDone;
    /// <summary>
    /// Walking-clock value the clock must exceed before another minigame may start.
    /// </summary>
    private float dontDoMinigamesUntil;

    private Animator[] livesAnimators;
    private int difficulty;

    /// <summary>
    /// True from the start of a minigame until success, or after a failure until normal walking
    /// resumes.
    /// </summary>
    private bool inMinigame;
    /// <summary>
    /// Array position in minigames of the single minigame used for this session, chosen once in
    /// OnEnable.
    /// </summary>
    private int minigame;
    private bool setupAfterMinigame;

    /// <summary>
    /// -1 while playing, positive while the win or lose countdown runs, 0 once onGameEnded has
    /// fired.
    /// </summary>
    private float gameRemainingTime;

    private float gameStartingTime;

    private void FirstStepsWalkingNormal()
    {
        isWalkingNormal = true;

        // After a failure inMinigame clears only here, so the clock and scheduling wait until the
        // fall ends and normal walking resumes.
        if (setupAfterMinigame)
        {
            setupAfterMinigame = false;
            inMinigame = false;
        }
    }

    private void FirstStepsNotWalkingNormal()
    {
        isWalkingNormal = false;
    }

    /// <summary>
    /// Baby's facing projected onto the box's local x/z plane; x maps to local x, y to local z.
    /// </summary>
    private Vector2 Forward
    {
        get
        {
            var forward = box.transform.InverseTransformDirection(babyAnimator.transform.forward);
            return new Vector2(forward.x, forward.z).normalized;
        }
    }

    /// <summary>
    /// Returns distances in box-local space to the min-x, min-z, max-x and max-z walls as x, y, z,
    /// w; with a box centered at 0 of size 10 and the baby at x=3, x is 8 and z is 2.
    /// </summary>
    private Vector4 DistancesFromBoxWalls
    {
        get
        {
            var babyPos = box.transform.InverseTransformPoint(babyAnimator.transform.position) + new Vector3(babyCircleDisplacement.x, 0, babyCircleDisplacement.y);
            var distL = babyPos - (box.center - box.size / 2);
            var distR = (box.center + box.size / 2) - babyPos;
            return new Vector4(distL.x, distL.z, distR.x, distR.z);
        }
    }

    public int Difficulty
    {
        get
        {
            return difficulty;
        }
        set
        {
            difficulty = value;
        }
    }

    public Animator BabyAnimator
    {
        get
        {
            if (babyAnimator == null)
                babyAnimator = Baby.baseSkeleton.GetComponentInParent<Animator>();
            return babyAnimator;
        }
    }

    public void SetBabyTrigger(string trigger)
    {
        babyAnimator.SetTrigger(trigger);
    }

    /// <summary>
    /// Failure plays the fall, costs a life and rolls the clock back: with clock 40, distance 10
    /// and increment 2 it becomes 28, and the next start is allowed after 38. Success raises
    /// difficulty and counts the minigame. Either way the animator's minigame number is reset to
    /// -1.
    /// </summary>
    public void MinigameCompleted(bool success)
    {
        if (!success)
        {
            babyAnimator.SetTrigger(fallTrigger);
            Lives--;
            setupAfterMinigame = true;
            minigamesTime -= additionalIncrementOnFailure + minigamesMinimumDistance;
        }
        else
        {
            setupAfterMinigame = false;
            inMinigame = false;
            Difficulty += 1;
            minigamesDone++;
        }
        dontDoMinigamesUntil = minigamesTime + minigamesMinimumDistance;
        babyAnimator.SetInteger(minigameNumberParameter, -1);
    }

    private bool onlyWalk;

    private void OnEnable()
    {
        gameStartingTime = extraTimeStart;
        gameRemainingTime = -1;
        babyAnimator = babyAnimator ?? Baby.baseSkeleton.GetComponentInParent<Animator>();
        box = box ?? GetComponent<BoxCollider>();
        babyAnimator.SetTrigger(baseTrigger);
        babyAnimator.SetInteger(minigameNumberParameter, -1);
        // Seeds the steering heading from the baby's current facing.
        direction = transform.InverseTransformDirection(Baby.transform.forward);
        startingPositionY = babyAnimator.transform.position.y;
        inPlay = true;
        // Cached on first enable: minigame components whose own GameObject is active, including
        // currently disabled components.
        minigames = minigames ?? GetComponentsInChildren<FirstStepsMinigame>(true).Where(m => m.gameObject.activeSelf).ToArray();

        // Collects minigameIndex values whose bit in extraParam is clear; with extraParam 0b0101
        // and indices 0, 1, 2 the result is {1}.
        var order = minigames.Select((v) => ((1 << v.minigameIndex) & objective.extraParam) != 0 ? -1 : v.minigameIndex).Where((i) => i >= 0).ToArray();

        onEnable.Invoke();

        minigamesTime = 0;
        minigamesDone = 0;
        dontDoMinigamesUntil = minigamesStartingTime;

        difficulty = 0;

        lives = numberOfMaxLives;
        // Any previous icons are destroyed and numberOfMaxLives fresh ones created, all in their
        // default state.
        if (livesAnimators != null)
            foreach (var l in livesAnimators)
                Destroy(l.gameObject);
        livesAnimators = new Animator[numberOfMaxLives];
        for (int i = 0; i < numberOfMaxLives; i++)
            livesAnimators[i] = Instantiate(lifeAnimator, lifeContainer);
        // Queues a layout pass so the container arranges the newly added icons.
        LayoutRebuilder.MarkLayoutForRebuild(lifeContainer);

        setupAfterMinigame = false;
        inMinigame = false;
        // Prefers a minigame not yet recorded in extraParam; when all are recorded, any one is
        // picked.
        if (order.Length != 0)
            minigame = order[r.Next(order.Length)];
        else
            minigame = minigames[r.Next(minigames.Length)].minigameIndex;

        // Maps the chosen minigameIndex to its array position. When no position has it,
        // FirstOrDefault yields 0.
        minigame = minigames.Select((m, i) => (m.minigameIndex != minigame) ? -1 : i).Where((i) => i >= 0).FirstOrDefault();

        // When the objective is already complete the baby only walks: no minigames, no win and no
        // end countdown.
        onlyWalk = !objective.IsNotCompleted();
    }

    private void Update()
    {
        Vector4 dist = DistancesFromBoxWalls;
        Vector4 distAtBorders = (dist - Vector4.one * babyRay);

        Vector2 target = Vector2.zero;

        var doBabyMovement = true;

        // During the start delay there is no steering, but the wall push-back at the end of Update
        // still runs.
        if (gameStartingTime > 0)
        {
            gameStartingTime -= Time.deltaTime;
            if (gameStartingTime <= 0)
                onGameStarted.Invoke();
            doBabyMovement = false;
        }
        else if (!onlyWalk && gameRemainingTime < 0 && minigamesTime >= minigamesTotalTime)
        {
            // Records this session's minigame bit in the objective so a later OnEnable prefers
            // another one, then starts the win countdown, which stops scheduling.
            objective.extraParam |= 1 << minigames[minigame].minigameIndex;
            objective.tryDone();
            onWin.Invoke();
            gameRemainingTime = extraTimeWin;
        }

        if (doBabyMovement && !onlyWalk && gameRemainingTime >= 0)
        {
            // Counts down to onGameEnded; pinned at 0 afterwards so this branch stays idle while
            // still blocking scheduling.
            if (gameRemainingTime > 0)
            {
                gameRemainingTime -= Time.deltaTime;
                if (gameRemainingTime <= 0)
                {
                    gameRemainingTime = 0;
                    onGameEnded.Invoke();
                }
            }
        }
        else if (doBabyMovement && !onlyWalk && minigamesDone < minigamesToDo && dontDoMinigamesUntil < minigamesTime && !inMinigame)
        {
            // Each remaining minigame reserves minigamesMinimumDistance before the total. With
            // total 120, 4 to do, 1 done and distance 5, the deadline is 105.
            var n = minigamesToDo - minigamesDone;
            var deadline = minigamesTotalTime - n * minigamesMinimumDistance;
            var remaining = deadline - minigamesTime;

            // The per-frame chance deltaTime/remaining spreads the start over the remaining
            // window: at clock 45, remaining 60 and a 0.02 s frame, the chance is 1 in 3000. Past
            // the deadline the start is forced.
            float rate = (remaining > 0) ? Time.deltaTime / remaining : 0f;
            if (r.NextDouble() <= rate || remaining <= 0)
            {
                inMinigame = true;
                setupAfterMinigame = false;
                // With no minigames the state still enters inMinigame but nothing is enabled.
                if (minigames.Length > 0)
                {
                    babyAnimator.SetInteger(minigameNumberParameter, minigames[minigame].minigameIndex);
                    minigames[minigame].enabled = true;
                }
            }
        }

        if (doBabyMovement)
        {
            if (isWalkingNormal && !inMinigame) minigamesTime += Time.deltaTime;

            // Random point in the unit square, normalized below to a unit heading.
            var randomDirection = new Vector2((float)r.NextDouble() * 2 - 1, (float)r.NextDouble() * 2 - 1);

            var size = new Vector2(box.size.x, box.size.z);
            // Usable interior: a 10-wide box with curvatureRay 1 and babyRay 1 gives 6.
            size -= new Vector2(curvatureRay + babyRay, curvatureRay + babyRay) * 2;

            // Wall field per axis: the sign points toward the farther wall, and the magnitude is
            // (distance difference / size) raised to densityPowerNearBorders, times
            // fieldPowerAtBorders, clamped to 1. With defaults, a difference of 3 over 6 gives
            // about 0.001, 6 gives 0.8, and 7 saturates at 1.
            target.x = Mathf.Sign(dist.z - dist.x) * Mathf.Clamp01(Mathf.Pow(Mathf.Abs(dist.x - dist.z) / size.x, densityPowerNearBorders) * fieldPowerAtBorders);
            target.y = Mathf.Sign(dist.w - dist.y) * Mathf.Clamp01(Mathf.Pow(Mathf.Abs(dist.y - dist.w) / size.y, densityPowerNearBorders) * fieldPowerAtBorders);

            randomDirection.Normalize();

            var changeRate = Mathf.Lerp(changeRateAtZeroSpeed, changeRateAtMaxSpeed, speed) * Time.deltaTime;

            // The heading first drifts toward the random direction. Each component is then pulled
            // toward the wall field by its own magnitude, so a saturated component replaces it
            // outright.
            direction = Vector2.Lerp(direction, randomDirection, changeRate);
            direction.x = Mathf.Lerp(direction.x, target.x, Mathf.Abs(target.x));
            direction.y = Mathf.Lerp(direction.y, target.y, Mathf.Abs(target.y));

            if (Mathf.Abs(target.x) == Mathf.Infinity)
            {
                direction.x = Mathf.Sign(target.x);
                if (Mathf.Abs(target.y) == Mathf.Infinity)
                {
                    direction.y = Mathf.Sign(target.y);
                }
                else direction.y = 0f;
            }
            else if (Mathf.Abs(target.y) == Mathf.Infinity)
            {
                direction.x = 0;
                direction.y = Mathf.Sign(target.y);
            }

            float maxSpeed = 1;
            // Target speed drifts from the current speed toward a random 0..1 value at a
            // speed-dependent rate and never drops below minSpeedAtCenter.
            var randomSpeed = Mathf.Max(Mathf.Lerp(speed, (float)r.NextDouble(), Mathf.Lerp(speedChangeRateAtZeroSpeed, speedChangeRateAtMaxSpeed, speed) * Time.deltaTime), minSpeedAtCenter);

            // Scales the wall distance up as the facing turns parallel to the wall (dir is the
            // wall-parallel axis). Values under 1 give half that value as the cap. Distance 0.5
            // facing straight at the wall with curvatureRay 1 caps speed at 0.25, while exactly
            // parallel divides by zero, giving infinity and no cap.
            var borderSpeedLimitation = new System.Func<float, Vector2, float>((distance, dir) => {

                var d = distance / (1 - Mathf.Abs(Vector2.Dot(Forward, dir))) / curvatureRay;
                return (d < 1) ? (0.5f * d) : 1;
            });

            if (isWalkingNormal)
            {
                // A wall is checked only when the facing has a component toward it.
                var dt = Vector2.Dot(Forward, Vector2.left);
                if (dt > 0)
                    maxSpeed = Mathf.Min(maxSpeed, borderSpeedLimitation(distAtBorders.x, Vector2.up));

                dt = Vector2.Dot(Forward, Vector2.down);
                if (dt > 0)
                    maxSpeed = Mathf.Min(maxSpeed, borderSpeedLimitation(distAtBorders.y, Vector2.left));

                dt = Vector2.Dot(Forward, Vector2.right);
                if (dt > 0)
                    maxSpeed = Mathf.Min(maxSpeed, borderSpeedLimitation(distAtBorders.z, Vector2.down));

                dt = Vector2.Dot(Forward, Vector2.up);
                if (dt > 0)
                    maxSpeed = Mathf.Min(maxSpeed, borderSpeedLimitation(distAtBorders.w, Vector2.right));
            }
            else
            {
                // Outside normal walking both limits are zero, so speed decays to zero.
                maxSpeed = 0;
                randomSpeed = 0;
            }

            bool atBorder = (Mathf.Abs(target.x) >= 1 || Mathf.Abs(target.y) >= 1);
            direction.Normalize();
            // When a wall field component is saturated and the speed is being limited, the heading
            // is set directly to the field.
            if (maxSpeed < 1 && atBorder)
            {
                direction = target;
            }
            else atBorder = false;

            // Signed angle in degrees from the desired heading to the current facing.
            angle = Vector2.SignedAngle(direction, Forward);
            { // curva
                var curvatureAbs = Mathf.Abs(angle);
                // Large turns, and consecutive forced wall turns, keep the previously chosen side,
                // so a heading nearly behind the baby keeps turning one way instead of flipping
                // sign each frame.
                if ((curvatureAbs >= angleForWhichMaintainsCurvature && !atBorder) || (atBorder && inBorders))
                {
                    angle = curvatureAbs * (leftCurvature ? -1 : 1);
                }
                else
                {
                    leftCurvature = Mathf.Sign(angle) < 0;
                }
            }
            inBorders = atBorder;

            // Speed eases toward the random target capped by the wall limit, at the same
            // speed-dependent rate as turning.
            speed = Mathf.Lerp(speed, Mathf.Clamp(randomSpeed, 0, (maxSpeed >= 0) ? maxSpeed : 0), Mathf.Lerp(changeRateAtZeroSpeed, changeRateAtMaxSpeed, speed) * Time.deltaTime);

            // Angle is normalized by maximumCurvature and clamped, so 45 over 90 sends 0.5 times
            // maximumAngleBlendTree.
            babyAnimator.SetFloat(sideParameter, Mathf.Clamp((angle / maximumCurvature), -1, 1) * maximumAngleBlendTree);
            babyAnimator.SetFloat(forwardParameter, Mathf.Pow(speed, speedScalePower) * maximumSpeedBlendTree);
        }

        // The box collider is on this same GameObject, so this transform's space matches the wall
        // distances; negative distances shift the baby back by the overlap on each axis.
        var bpos = transform.InverseTransformPoint(babyAnimator.transform.position);

        if (distAtBorders.x < 0)
        {
            bpos.x -= distAtBorders.x;
        }
        else if (distAtBorders.z < 0)
        {
            bpos.x += distAtBorders.z;
        }

        if (distAtBorders.y < 0)
        {
            bpos.z -= distAtBorders.y;
        }
        else if (distAtBorders.w < 0)
        {
            bpos.z += distAtBorders.w;
        }

        bpos = transform.TransformPoint(bpos);
        // World height is reset to the captured value, then the local height is zeroed relative to
        // the parent.
        bpos.y = startingPositionY;
        babyAnimator.transform.position = bpos;

        bpos = babyAnimator.transform.localPosition;
        bpos.y = 0;
        babyAnimator.transform.localPosition = bpos;

        var babypos = baby.transform.position;
        // Keeps the baby root at the starting height plus its VerticalDisplacement.
        babypos.y = babyStartingPosition.position.y + baby.VerticalDisplacement;
        baby.transform.position = babypos;
    }

    /// <summary>
    /// Back navigation disables the game, triggering OnDisable's teardown, and reports the press as
    /// handled.
    /// </summary>
    public bool back()
    {
        enabled = false;
        return true;
    }
}
