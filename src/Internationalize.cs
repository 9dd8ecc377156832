/*
 * Gives static access to translations: the first use of either member instantiates the
 * "internationalization" resource, keeps it across scene loads and caches its LanguageSelector for
 * every later lookup.
 */
using UnityEngine;

public class Internationalize : ScriptableObject {

  private static LanguageSelector selector;

  private Internationalize() { }

  protected static void Setup() {
    if (selector == null) {
      var obj = Instantiate(Resources.Load("internationalization") as GameObject);
      DontDestroyOnLoad(obj);
      selector = obj.GetComponent<LanguageSelector>();
    }
  }

  public static string TranslatedString(string str) {
    Setup();
    return selector.getValue(str);
  }

  public static string CurrentLanguage {
    get {
      Setup();
      return selector.currentLanguage().lang;
    }
  }

}
