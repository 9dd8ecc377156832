/*
 * Runs a timed tap-the-points minigame. Setup picks the difficulty settings and resets progress.
 * Minigame spawns numberOfPoints touch buttons one after another through RandomPlacements, then
 * waits the difficulty's time. PointClicked advances the shared counter, enabling the next point,
 * and calls Success once the count is reached. OnFailure plays the failure trigger on every
 * spawned point and CleanUp destroys them; CleanUp then nulls currentPlacements, so later clicks
 * are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FirstStepsMinigamePoints : FirstStepsMinigame {

  /// <summary>
  /// Object to place
  /// </summary>
  public Animator touchButton;

  /// <summary>
  /// Random placement in this rect
  /// </summary>
  public RectTransform randomPlacements;

  /// <summary>
  /// Settings per difficulty
  /// </summary>
  public DifficultySettings[] difficultySettings;

  [System.Serializable]
  public struct DifficultySettings {
    /// <summary>
    /// Time before counting the minigame as failed
    /// </summary>
    public float time;

    /// <summary>
    /// Points to show
    /// </summary>
    public int numberOfPoints;
  }

  private List<Animator> currentPlacements;
  private DifficultySettings settings;

  private int currentPoint;

  public string showTrigger = "Show";
  public string enabledBool = "Enabled";
  public string firstBool = "IsFirst";
  public string lastBool = "IsLast";

  public string successTrigger = "Success";
  public string failureTrigger = "Failed";

  public float intermediateWait = 0.1f;

  protected override void Setup() {
    // A Difficulty past the last entry reuses the last one, e.g. Difficulty 5 with 3 entries
    // selects index 2.
    settings = difficultySettings[Mathf.Min(Difficulty, difficultySettings.Length - 1)];

    currentPoint = 0;
    currentPlacements = new List<Animator>();
  }

  protected override IEnumerator Minigame() {
    yield return StartCoroutine(this.RandomPlacements(touchButton, randomPlacements, settings.numberOfPoints, intermediateWait, (i, placement) => {
      placement.SetBool(firstBool, i == 0);
      placement.SetBool(lastBool, i == settings.numberOfPoints - 1);
      // Points already reached by taps start enabled; before any tap, only the first.
      placement.SetBool(enabledBool, currentPoint >= i);
      placement.SetTrigger(showTrigger);

      currentPlacements.Add(placement);
    }));
    yield return new WaitForSeconds(settings.time);
  }

  protected override void OnFailure() {
    foreach (var placement in currentPlacements) {
      placement.SetTrigger(failureTrigger);
    }
  }

  protected override void CleanUp() {
    if (currentPlacements == null) {
      return;
    }

    foreach (var placement in currentPlacements) {
      if (placement) {
        Destroy(placement.gameObject);
      }
    }
    currentPlacements = null;
  }

  public void PointClicked() {
    if (currentPlacements == null) {
      return;
    }

    // The first tap makes currentPoint 1 and enables the second point; if taps outrun spawning,
    // nothing is enabled here and the spawn callback starts those points enabled instead, while
    // success still waits for numberOfPoints taps.
    if (++currentPoint < currentPlacements.Count) {
      currentPlacements.ElementAt(currentPoint).SetBool(enabledBool, true);
    } else if (currentPoint >= settings.numberOfPoints) {
      Success();
    }
  }

}
