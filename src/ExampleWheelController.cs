/*
 * Spins a rigidbody wheel with the up and down arrow keys by adding torque about its local x axis.
 * It also sends the spin rate to a motion-vector material as `_MotionAmount`.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;
    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the angular velocity cap so the wheel can reach the spin rates the motion value
        // maps.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.Acceleration);
        }

        // An angular velocity of -10 rad/s gives 0.1. The clamp to ±0.25 is reached at 25 rad/s.
        float motion = -m_Rigidbody.angularVelocity.x / 100;

        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motion, -0.25f, 0.25f));
    }
}
