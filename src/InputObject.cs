using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an object that takes touches; disabled or locked, it takes none.
/// </summary>
public class InputObject : MonoBehaviour
{
    public bool locked;
    /// <summary>
    /// Kept on when inputs are disabled with the back inputs included.
    /// </summary>
    public bool autoIncludeBack;
    /// <summary>
    /// Left as it is when panels switch inputs on and off.
    /// </summary>
    public bool skipAutoEnabling;

    /// <summary>
    /// The input elements of this object and its children.
    /// </summary>
    public IEnumerable<InputSpecialization> getAllTheElements()
    {
        return GetComponentsInChildren<InputSpecialization>(true);
    }
}
