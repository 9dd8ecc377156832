/*
 * Drives a wheeled pram from device tilt: sideways tilt steers, forward tilt sets the brake, and
 * tilting past a threshold reverses. Each `Update` sets steer, brake and motor torque on the
 * listed wheel colliders and moves the wheel meshes to match. It also enforces a minimum speed,
 * tracks being stuck from a smoothed velocity and keeps the body upright. Collisions and
 * `LoseCoinsOnTrigger` triggers each cost one coin, with an immunity window between hits.
 * `BrakePramWhenEntering` changes `extraBrake` from outside.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class MovePram : MonoBehaviour
{
    public float steerSensitivity = 1f;
    public float backMultiplier = 1.2f;
    public float tiltThreshold = 0.5f;
    public float minimumSpeed = 1f;
    public float minimumSpeedBack = 1f;
    public bool withKeysInEditor = true;
    public float minimumHitSpeed = 0.5f;
    public float hitImmunityWindow = 0.5f;
    public string pramId;
    public int pramIdNumber;
    public List<Wheel> wheels;
    public float torque;
    public float maxSteeringAngle;
    public float maxBrakeTorque;
    public float torqueBack;

    /// <summary>
    /// -1 means no hit yet. Otherwise this holds the `Time.time` of the latest coin loss.
    /// </summary>
    protected float lastHit = -1f;
    public float extraBrake;
    public AudioSource pramSound;
    public float pitchMultiplier;

    public float stuckedFilterFactor = 0.1f;
    protected Vector3 filteredVelocity = Vector3.zero;
    public float stuckSpeed = 0.01f;
    public float stuckTime = 3f;
    protected bool tiltThresholdComputed;
    protected float tiltThresholdAFactor;
    protected float tiltThresholdBFactor;
    protected float currentStuckTime;
    protected bool currentlyStucked;
    public UnityEvent stucked;
    public UnityEvent notStucked;
    public Transform babyTarget;
    public Baby baby;

    Rigidbody rigidBody;
    Vector3 oldPosition;

    /// <summary>
    /// Magnitude of the rigidbody velocity, updated each frame.
    /// </summary>
    public float Speed { get; protected set; }


    Vector2 Acceleration
    {
        get
        {
            Vector3 acc = Input.acceleration;
            float forwardTilt = acc.y;
            // A non-negative z forces the tilt to -1, which yields the full reverse value.
            if (acc.z >= 0)
            {
                forwardTilt = -1;
            }
            if (!tiltThresholdComputed)
            {
                // y = A × (tilt + threshold). With 1.2 and 0.5, tilt -1 gives 1.2 (reverse), -0.75
                // gives 0.6 (partial brake), and -0.5 or higher gives 0 or less. The factors are
                // computed once, so later edits to these fields have no effect.
                tiltThresholdAFactor = -backMultiplier / (1f - tiltThreshold);
                tiltThresholdBFactor = tiltThreshold * tiltThresholdAFactor;
                tiltThresholdComputed = true;
            }
            return new Vector2
                (
                    maxSteeringAngle * Mathf.Clamp(acc.x * steerSensitivity, -1f, 1f),
                    tiltThresholdAFactor * forwardTilt + tiltThresholdBFactor
                );
        }
    }
    
    public string PramId
    {
        get
        {
            // Falls back to the GameObject name when no id is set.
            if (string.IsNullOrEmpty(pramId))
                return name;
            else
                return pramId;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (rigidBody == null)
            rigidBody = GetComponent<Rigidbody>();
        oldPosition = transform.position;
        
        // Spawns the baby under `babyTarget` and tells it which pram it sits in through
        // `pramIdNumber`.
        Baby babyInstanced = Instantiate(baby, babyTarget);
        babyInstanced.SetupTrigger("PassegginiState");
        babyInstanced.SetupInt("Passeggino", pramIdNumber);
        babyInstanced.setupClothes = true;
        babyInstanced.enabled = true;
    }

    public bool HasHitSpeed()
    {
        // Within the same frame as the last hit this stays true. For the rest of the immunity
        // window it is false. After that, it depends on whether `Speed` reaches `minimumHitSpeed`.
        if (lastHit == Time.time)
            return true;
        if (lastHit >= 0 && Time.time - lastHit <= hitImmunityWindow)
        {
            return false;
        }
        return minimumHitSpeed <= Speed;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 acc = Acceleration;
        // Reversing needs y above 1, which is possible only when `backMultiplier` exceeds 1, since
        // y peaks at `backMultiplier`.
        bool back = acc.y > 1f;

        foreach (Wheel wheel in wheels)
        {
            if (wheel.steering)
            {
                wheel.collider.steerAngle = acc.x;
            }
            if (wheel.braking)
            {
                // Reversing releases the brakes. Otherwise the brake is `maxBrakeTorque` × y plus
                // `extraBrake`, floored at zero.
                wheel.collider.brakeTorque = back ? 0f : Mathf.Max(0f, maxBrakeTorque * acc.y + extraBrake);
            }
            if (wheel.motor)
            {
                wheel.collider.motorTorque = back ? -torqueBack : torque;
            }
            // Every child of a wheel collider is placed at the collider's simulated pose, so the
            // visual meshes follow suspension and spin.
            foreach (Transform t in wheel.collider.transform)
            {
                Vector3 position;
                Quaternion rotation;
                wheel.collider.GetWorldPose(out position, out rotation);
                t.position = position;
                t.rotation = rotation;
            }
        }
        Vector3 velocity = rigidBody.velocity;

        Speed = velocity.magnitude;

        float forwardDotVelocity = Vector3.Dot(rigidBody.velocity, transform.forward);
        Vector3 velocityLeftRight = rigidBody.velocity - forwardDotVelocity * transform.forward;
        // If speed along forward falls below the minimum for the current direction, only that
        // component is replaced and sideways velocity is kept. For example, forward 0.3 with
        // `minimumSpeed` 1 becomes 1.
        if (back ? (minimumSpeedBack > -forwardDotVelocity) : minimumSpeed > forwardDotVelocity)
        {
            rigidBody.velocity = (back ? -minimumSpeedBack : minimumSpeed) * transform.forward + velocityLeftRight;
        }

        // Velocity is measured from the change in transform position, so the stuck check does not
        // rely on rigidbody velocity.
        Vector3 movement = (transform.position - oldPosition) / Time.deltaTime;
        // Exponential filter: with a factor of 0.1, each frame keeps 90% of the previous estimate,
        // so a brief stop does not count as stuck.
        filteredVelocity = stuckedFilterFactor * movement + (1f - stuckedFilterFactor) * filteredVelocity;
        if (filteredVelocity.sqrMagnitude < stuckSpeed * stuckSpeed)
        {
            currentStuckTime += Time.deltaTime;
        }
        else
        {
            currentStuckTime = 0;
        }
        // `stucked` fires once after `stuckTime` seconds below `stuckSpeed` while not reversing.
        // `notStucked` fires once when movement resumes or reversing starts.
        if(currentStuckTime >= stuckTime && (!back && !currentlyStucked))
        {
            currentlyStucked = true;
            stucked.Invoke();
        }
        else if(currentStuckTime < stuckTime || back)
        {
            if (currentlyStucked)
            {
                currentlyStucked = false;
                notStucked.Invoke();
            }
        }
        // Removes pitch and roll every frame, keeping only yaw.
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        if (pramSound)
        {
            pramSound.pitch = Mathf.Abs(forwardDotVelocity) * pitchMultiplier;
        }
        // Must run last, because the next frame measures movement from this position.
        oldPosition = transform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<LoseCoinsOnTrigger>())
        {
            // Triggers use their own immunity check, in which a `lastHit` of 0 or less counts as
            // no hit yet.
            if (lastHit <= 0f || Time.time - lastHit > hitImmunityWindow)
            {
                Collide();
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (HasHitSpeed())
        {
            Collide();
        }
    }

    private void Collide()
    {
        // Coins never drop below zero, and bonus coins are untouched.
        Collect.coins = Mathf.Max(0, Collect.coins - 1);
        lastHit = Time.time;
    }
}

/// <summary>
/// Per-wheel flags choose which of steering, braking and motor torque `Update` applies to that
/// collider.
/// </summary>
[System.Serializable]
public class Wheel
{
    public WheelCollider collider;
    public bool motor;
    public bool braking;
    public bool steering;
}
