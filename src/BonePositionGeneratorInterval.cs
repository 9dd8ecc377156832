/*
 * Builds evenly spaced sample times for one bone between startTime and stopTime and hands them to
 * the shared sampling routine.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class BonePositionGeneratorInterval : BonePositionGeneratorBase
{
    public Transform bone;
    public float startTime;
    public float stopTime;
    public bool normalized;
    public int numberOfSteps;
    
    override public bool executeInFrame(bool isPlaying)
    {
        Transform[] b = new Transform[numberOfSteps + 1];
        bool[] n = new bool[numberOfSteps + 1];
        float[] t = new float[numberOfSteps + 1];

        float n1 = numberOfSteps + 1;

        for (var i = 0; i <= numberOfSteps; ++i)
        {
            b[i] = bone;
            n[i] = normalized;
            // With 4 steps from 0 to 2 this gives 0, 0.5, 1, 1.5 and 2. With zero steps the only
            // time is startTime, and Max keeps the divisor at least 1.
            t[i] = startTime + (stopTime - startTime) * i / Mathf.Max(n1 - 1, 1);
        }

        return getBones(b, t, n, isPlaying);
    }
}
