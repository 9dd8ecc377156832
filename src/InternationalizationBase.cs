using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives the text of a key from the table of texts: a first line "key" and the languages, then a
/// line per key with its text in each language, all separated by tabs. The base answers in the
/// table's first language.
/// </summary>
public class InternationalizationBase : MonoBehaviour
{
    public TextAsset texts;

    protected List<Language> languages = new List<Language>();
    protected Dictionary<string, string[]> values = new Dictionary<string, string[]>();

    protected void Awake()
    {
        string[] lines = texts.text.Replace("\r", "").Split('\n');
        string[] header = lines[0].Split('\t');
        for (int i = 1; i < header.Length; i++)
        {
            languages.Add(new Language { lang = header[i] });
        }
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Split('\t');
            if (cells.Length > 1)
            {
                values[cells[0]] = cells;
            }
        }
    }

    /// <summary>
    /// The table's column of the language the texts are given in.
    /// </summary>
    protected virtual int column()
    {
        return 1;
    }

    /// <summary>
    /// The key's text, with a and b in place of {0} and {1} and the named values in place of their
    /// {name}. A key missing from the table gives the key itself.
    /// </summary>
    public virtual string getValue(string key, string a = null, string b = null)
    {
        string[] cells;
        if (!values.TryGetValue(key, out cells))
        {
            return key;
        }
        string value = cells[column()];
        if (a != null) value = value.Replace("{0}", a);
        if (b != null) value = value.Replace("{1}", b);
        return InternationalizationNamedParameter.fill(value);
    }
}
