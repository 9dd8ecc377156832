/*
 * Toggle that counts as set when the stored parameter equals its value string, and stores that
 * value when it is selected.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class SaveValue : ToggleButton
{
    public string cathegory;
    public string parameter;
    public string value;

    protected override bool IsSet()
    {
        return Data.GetDataFromName(cathegory).GetValue<string>(parameter) == value;
    }

    protected override void Set()
    {
        Data.GetDataFromName(cathegory).SetValue(parameter, value);
    }
}
