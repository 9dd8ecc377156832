/*
 * Records the world positions of bones at set animation times over successive frames and stores
 * them on a new prefab object as BonePositionInformations. getBones is called once per frame while
 * playing. The first call only allocates the result array. Later calls freeze the main and extra
 * animations at the current sample time. Returning false means sampling has finished or there is
 * nothing to sample.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class BonePositionGeneratorBase : Generator
{
    public Animation[] extraAnimations;

    Vector3[] positions;
    int frames = 0;
    int current = 0;

    public bool getBones(Transform[] bone, float[] time, bool[] normalized, bool isPlaying)
    {
        if (bone.Length == 0 || time.Length == 0)
        {
            return false;
        }

        if (!isPlaying)
        {
            return true;
        }

        // frames counts calls while playing. With 3 bones and 5 times, min gives 3 samples, and
        // normalized needs at least that many entries.
        if (frames++ == 0)
        {
            positions = new Vector3[Math.Min(bone.Length, time.Length)];
            return true;
        }

        if (normalized[current])
        {
            GetComponent<Animation>()[GetComponent<Animation>().clip.name].normalizedTime = time[current];
            foreach (var anim in extraAnimations)
            {
                anim[anim.clip.name].normalizedTime = time[current];
            }
        }
        else
        {
            GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = time[current];
            foreach (var anim in extraAnimations)
            {
                anim[anim.clip.name].time = time[current];
            }
        }
        GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed = 0;
        foreach (var anim in extraAnimations)
        {
            anim[anim.clip.name].speed = 0;
        }

        // Each sample spans two calls: the even call poses the animation, and the odd call poses
        // it again and reads the bone, one frame after the pose was first set.
        if (frames % 2 == 1)
        {
            positions[current] = bone[current].position;

            // Returns false right after the last position is stored.
            if (++current >= positions.Length)
            {
                return false;
            }
        }

        return true;
    }

    override public bool changeMode(bool playMode)
    {
        return !playMode;
    }

    override public GameObject generatePrefabGameObject(Generator obj)
    {
        GameObject go = new GameObject(obj.name);
        
        var bpi = go.AddComponent<BonePositionInformations>();
        bpi.positions = positions;

        return go;
    }
}
