/*
 * Serializable UnityEvent carrying a float list, an int and a float.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace PitchDetector {
    [System.Serializable]
    public class PitchEvent : UnityEvent<List<float>, int, float> {}
}
