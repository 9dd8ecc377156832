/*
 * Each frame, also in edit mode, poses the object from the clip at time given in seconds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SampleAnimationAbsolute : MonoBehaviour
{
    public AnimationClip clip;

    public float time;

    void Update()
    {
        if(clip) clip.SampleAnimation(gameObject, time);
    }
}
