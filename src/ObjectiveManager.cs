using UnityEngine;

/// <summary>
/// Holds the day's objectives.
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
}
