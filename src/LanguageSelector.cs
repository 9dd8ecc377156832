using UnityEngine;

/// <summary>
/// Internationalization whose language can be chosen among the table's. The choice is kept in
/// PlayerPrefs, so every instance answers in it, and so does the next run; until one is chosen it
/// is the device's language, or the table's first when the table does not have that one.
/// </summary>
public class LanguageSelector : InternationalizationBase
{
    const string languageKey = "language";

    public Language currentLanguage()
    {
        string lang = PlayerPrefs.GetString(languageKey, Application.systemLanguage.ToString());
        Language language = languages.Find(l => l.lang == lang);
        return language != null ? language : languages[0];
    }

    protected override int column()
    {
        return languages.IndexOf(currentLanguage()) + 1;
    }

    /// <summary>
    /// Chooses the language and tells the texts through Language.LanguageChanged.
    /// </summary>
    public void setupLanguage(string lang)
    {
        PlayerPrefs.SetString(languageKey, lang);
        Language.changed();
    }
}
