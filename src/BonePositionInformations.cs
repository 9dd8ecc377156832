/*
 * Holds a public array of Vector3 positions on a game object.
 */
using UnityEngine;

public class BonePositionInformations : MonoBehaviour
{
    public Vector3[] positions;
}
