/// <summary>
/// Internationalization whose language can be chosen.
/// </summary>
public class LanguageSelector : InternationalizationBase
{
}
