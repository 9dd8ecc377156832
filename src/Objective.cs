using UnityEngine;

/// <summary>
/// One of the day's objectives.
/// </summary>
public class Objective : MonoBehaviour
{
    /// <summary>
    /// It is the one to do now.
    /// </summary>
    public bool current;
}
