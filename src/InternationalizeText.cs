/*
 * Keeps a TMP text showing the translation of referenceString, set at Start and again on each
 * Language.LanguageChanged event, unsubscribing when destroyed.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class InternationalizeText : ExtendedMonoBehaviour {

  public string referenceString;

  private TMP_Text text;

  void Start() {
    Language.LanguageChanged += LanguageChanged;
    LanguageChanged();
  }

  private void LanguageChanged() {
    text = text != null ? text : GetComponent<TMP_Text>();
    text.text = TranslatedString(referenceString);
  }

  void OnDestroy() {
    Language.LanguageChanged -= LanguageChanged;
  }
}
