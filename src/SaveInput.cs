/*
 * Writes the given string into the configured parameter of the named data category.
 */
using UnityEngine;

public class SaveInput : ExtendedMonoBehaviour
{
    public string cathegory;
    public string parameter;

    public void SaveValue(string value)
    {
        Data.GetDataFromName(cathegory).SetValue(parameter, value);
    }
}
