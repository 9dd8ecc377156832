/*
 * Each frame, also in edit mode, poses the object from the clip at time, taken as a 0–1 fraction
 * of the clip length.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SampleAnimation : MonoBehaviour
{
    public AnimationClip clip;

    [Range(0, 1)]
    public float time;

    void Update()
    {
        if(clip) clip.SampleAnimation(gameObject, time * clip.length);
    }
}
