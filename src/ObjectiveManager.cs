using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the day's objectives: the Objectives under it, by name, and the dynamic ones picked for
/// the day among those marked dynamic. Their state is saved in the "objectives" data and starts
/// again each new day.
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
    /// <summary>
    /// The saved progress of the objectives; a new game resets it.
    /// </summary>
    [Serializable]
    public class ObjectiveData : BaseData
    {
        /// <summary>
        /// The day the values and the dynamic objectives belong to; none yet after a reset.
        /// </summary>
        public DateTime day = DateTime.MinValue;
        /// <summary>
        /// The names of the day's dynamic objectives.
        /// </summary>
        public List<string> dynamicObjectives = new List<string>();
        /// <summary>
        /// The day's values of the objectives, by "objective.value" (done, extraParam, times).
        /// </summary>
        public Dictionary<string, int> values = new Dictionary<string, int>();
        /// <summary>
        /// The illness: the day it comes, the disease to cure, the disease the given cure treats
        /// (-1: none given) and when it was given. These outlast the day.
        /// </summary>
        public DateTime illnessDay = DateTime.MinValue;
        public int curingDisease;
        public int currentDisease = -1;
        public DateTime cureStart = DateTime.MinValue;

        protected override void dataStream()
        {
            dataDateTime(ref day, "day");
            dataStringList(ref dynamicObjectives, "dynamicObjectives");
            dataIntDictionary(ref values, "values");
            dataDateTime(ref illnessDay, "illnessDay");
            dataInt(ref curingDisease, "curingDisease");
            dataInt(ref currentDisease, "currentDisease");
            dataDateTime(ref cureStart, "cureStart");
        }
    }

    public string dataString = "objectives";
    public int numberOfDynamicObjectives = 3;

    protected Dictionary<string, Objective> _objectives;
    protected ObjectiveData _data;

    /// <summary>
    /// Every objective under this manager, active or not, by its objectiveName.
    /// </summary>
    public Dictionary<string, Objective> objectives
    {
        get
        {
            if (_objectives == null)
            {
                _objectives = GetComponentsInChildren<Objective>(true).ToDictionary(o => o.objectiveName);
            }
            return _objectives;
        }
    }

    /// <summary>
    /// The saved state, brought to today when first read.
    /// </summary>
    internal ObjectiveData data
    {
        get
        {
            if (_data == null)
            {
                _data = (ObjectiveData)SwapScene.GetScene(transform).data[dataString].data;
                pubblicateMissingDays();
            }
            return _data;
        }
    }

    public Objective[] dynamicObjectives
    {
        get { return data.dynamicObjectives.Select(n => objectives[n]).ToArray(); }
    }

    public IEnumerable<Objective> currentDynamicObjectives
    {
        get { return dynamicObjectives.Where(o => o.current); }
    }

    /// <summary>
    /// Brings the objectives to today and puts the days each one still misses into the named
    /// parameter of its name, for the texts of the viewer that asks when it opens.
    /// </summary>
    public void pubblicateMissingDays()
    {
        var d = data;
        if (d.day != DateTime.Today)
        {
            newDay(d);
        }
        foreach (var o in objectives.Values)
        {
            InternationalizationNamedParameter.setupValue(o.objectiveName, o.missingDays().ToString());
        }
    }

    /// <summary>
    /// The days missed are over: the values start again, the dynamic objectives are picked anew
    /// and each objective sets up its new day; then it saves.
    /// </summary>
    protected void newDay(ObjectiveData d)
    {
        d.day = DateTime.Today;
        d.values.Clear();
        d.dynamicObjectives.Clear();
        var pool = objectives.Values.Where(o => o.dynamic).ToList();
        while (d.dynamicObjectives.Count < numberOfDynamicObjectives && pool.Count > 0)
        {
            int i = UnityEngine.Random.Range(0, pool.Count);
            d.dynamicObjectives.Add(pool[i].objectiveName);
            pool.RemoveAt(i);
        }
        foreach (var o in objectives.Values)
        {
            o.newDay();
        }
        d.change();
    }

    internal int getValue(Objective o, string name)
    {
        int v;
        data.values.TryGetValue(o.objectiveName + "." + name, out v);
        return v;
    }

    internal void setValue(Objective o, string name, int v)
    {
        data.values[o.objectiveName + "." + name] = v;
        data.change();
    }
}
