using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Stores a string and fires onEmpty for null or empty input, or onNonEmpty otherwise. The
/// parameterless overload retests the stored string.
/// </summary>
public class TestString : MonoBehaviour
{
    public string currentString = string.Empty;

    public UnityEvent onEmpty, onNonEmpty;

    public void Test(string str)
    {
        currentString = str;

        if (string.IsNullOrEmpty(str)) onEmpty.Invoke();
        else onNonEmpty.Invoke();
    }

    public void Test()
    {
        Test(currentString);
    }
}
