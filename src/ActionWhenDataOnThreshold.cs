/*
 * Each time the component is enabled, it reads one float from a named data set, compares the
 * configured value with it using the chosen operator, and raises the response event with the
 * boolean result.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ActionWhenDataOnThreshold : ExtendedMonoBehaviour
{
    /// <summary>
    /// The configured value is always the left operand and the stored data the right one, so with
    /// ValueLessThanData, a value of 3 and data of 5 give 3 &lt; 5, which is true.
    /// </summary>
    public enum ThresholdType
    {
        ValueLessThanData,

        ValueLessOrEqualThanData,

        ValueEqualThanData,

        ValueGreaterOrEqualThanData,

        ValueGreaterThanData,

        ValueDifferentFromData
    }

    [Serializable]
    public class BoolData : UnityEvent<bool> { }

    public string dataField;
    public string dataName;
    public float value = 0;
    public ThresholdType thresholdType;
    public BoolData response;

    void OnEnable()
    {
        // The read is repeated on every enable, so later changes to the data only take effect the
        // next time the component is enabled.
        float v = Data.GetDataFromName(dataField).GetValue<float>(dataName);

        bool ok = false;

        switch(thresholdType)
        {
        case ThresholdType.ValueLessThanData:
            ok = value < v;
            break;
        case ThresholdType.ValueLessOrEqualThanData:
            ok = value <= v;
            break;
        case ThresholdType.ValueEqualThanData:
            ok = value == v;
            break;
        case ThresholdType.ValueGreaterOrEqualThanData:
            ok = value >= v;
            break;
        case ThresholdType.ValueGreaterThanData:
            ok = value > v;
            break;
        case ThresholdType.ValueDifferentFromData:
            ok = value != v;
            break;
        }

        response.Invoke(ok);
    }
}
