using System.Linq;
using UnityEngine;

/// <summary>
/// Puts skinned meshes made on the same skeleton (hair, clothes) onto a character's skeleton.
/// </summary>
public static class ExtendedSkinnedMeshRenderer
{
    /// <summary>
    /// Every skinned renderer under target follows the skeleton of source.
    /// </summary>
    public static void CopyBonesTo(this SkinnedMeshRenderer source, GameObject target, MinMaxBounds? bounds)
    {
        foreach (SkinnedMeshRenderer r in target.GetComponentsInChildren<SkinnedMeshRenderer>(true))
        {
            CopyBonesTo(source, r, bounds);
        }
    }

    /// <summary>
    /// The target's bones become the source's bones of the same names, and its root bone the
    /// source's. With world bounds given, they become the target's bounds, so it is culled with the
    /// whole body.
    /// </summary>
    public static void CopyBonesTo(this SkinnedMeshRenderer source, SkinnedMeshRenderer target, MinMaxBounds? bounds)
    {
        target.bones = target.bones.Select(b => b == null ? b : source.bones.FirstOrDefault(s => s.name == b.name) ?? b).ToArray();
        target.rootBone = source.rootBone;
        if (bounds != null)
        {
            Transform space = target.rootBone != null ? target.rootBone : target.transform;
            Vector3 min = space.InverseTransformPoint(((MinMaxBounds)bounds).min);
            Vector3 max = space.InverseTransformPoint(((MinMaxBounds)bounds).max);
            target.localBounds = new MinMaxBounds(Vector3.Min(min, max), Vector3.Max(min, max)).GetBounds();
        }
    }
}
