using UnityEngine;

/// <summary>
/// Gives the text of a key in the current language.
/// </summary>
public class InternationalizationBase : MonoBehaviour
{
    public virtual string getValue(string key, string a = null, string b = null)
    {
        return key;
    }
}
