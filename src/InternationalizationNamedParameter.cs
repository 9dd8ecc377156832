using System.Collections.Generic;

/// <summary>
/// Named values that texts can show, set by the game as they change.
/// </summary>
public static class InternationalizationNamedParameter
{
    static Dictionary<string, string> values = new Dictionary<string, string>();

    public static void setupValue(string name, string value)
    {
        values[name] = value;
    }

    /// <summary>
    /// The value set under that name, or null.
    /// </summary>
    public static string getValue(string name)
    {
        string v;
        return values.TryGetValue(name, out v) ? v : null;
    }

    /// <summary>
    /// The text with each {name} of a value set here replaced by that value.
    /// </summary>
    public static string fill(string text)
    {
        foreach (var v in values)
        {
            text = text.Replace("{" + v.Key + "}", v.Value);
        }
        return text;
    }
}
