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

    /// <summary>
    /// Puts the days the objectives still have into the named parameters of the texts, as the
    /// viewer asks when it opens. The manager holds no objectives yet, so there is nothing to put.
    /// </summary>
    public void pubblicateMissingDays()
    {
    }
}
