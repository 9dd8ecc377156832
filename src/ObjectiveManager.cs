using System;
using UnityEngine;

/// <summary>
/// Holds the day's objectives.
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
    /// <summary>
    /// The saved progress of the objectives; a new game resets it.
    /// </summary>
    [Serializable]
    public class ObjectiveData : BaseData
    {
        protected override void dataStream()
        {
        }
    }
}
