/*
 * Feeds parallel arrays of bones, sample times and normalized flags to the shared sampling
 * routine, with one sample per index.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class BonePositionGenerator : BonePositionGeneratorBase
{
    public Transform[] bone;
    public float[] time;
    public bool[] normalized;

    override public bool executeInFrame(bool isPlaying)
    {
        return getBones(bone, time, normalized, isPlaying);
    }
}
