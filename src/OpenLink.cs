/*
 * Opens url through Application.OpenURL, or goldUrl instead whenever goldUrl is non-empty.
 */
using UnityEngine;

public class OpenLink : MonoBehaviour {

  public string url;
  public string goldUrl;

  public void Open() {
    string u = url;
    if (!string.IsNullOrEmpty(goldUrl)) {
      u = goldUrl;
    }

    Application.OpenURL(u);
  }

}
