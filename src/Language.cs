using System;

/// <summary>
/// A language of the texts; LanguageChanged tells the texts that another language was chosen.
/// </summary>
public class Language
{
    public string lang;

    public static event Action LanguageChanged;

    public static void changed()
    {
        if (LanguageChanged != null)
        {
            LanguageChanged();
        }
    }
}
