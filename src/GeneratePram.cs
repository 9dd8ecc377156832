using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GeneratePram : MonoBehaviour {

  /// <summary>
  /// Static, so the choice survives scene loads; null or empty means nothing is spawned.
  /// </summary>
  public static string pram;
  public MovePram[] prams;

  public UnityEvent stucked;
  public UnityEvent notStucked;

  public void Awake() {
    // Don't do anything if zero prams are assigned
    if (prams.Length < 0) {
      return;
    }

    // If there's no selected pram, return here
    if (string.IsNullOrEmpty(pram)) {
      return;
    }

    // The first pram with a matching id wins; if none matches, nothing is spawned.
    var pramToApply = prams.FirstOrDefault(a => a.PramId == pram);
    // If not found, return
    if (pramToApply == null) {
      return;
    }
    var pr = Instantiate(pramToApply, transform);
    // Hands this object's events to the spawned pram, so listeners set in the scene still fire.
    pr.stucked = stucked;
    pr.notStucked = notStucked;
    pr.enabled = true;
  }

}
