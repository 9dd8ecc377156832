using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Minigame where you have to link N numbers
/// in the right order to win
/// </summary>
public class FirstStepsMinigameLines : FirstStepsMinigame {

  /// <summary>
  /// Sprites are picked by index modulo the array length, so fewer sprites than points makes them
  /// repeat; an empty array throws on the modulo.
  /// </summary>
  public Sprite[] refNumbers;
  /// <summary>
  /// Object to place
  /// </summary>
  public Animator refNumber;

  /// <summary>
  /// Random placement in this rect
  /// </summary>
  public RectTransform randomPlacements;

  /// <summary>
  /// Settings per difficulty
  /// </summary>
  public DifficultySettings[] difficultySettings;

  /// <summary>
  /// Line sample, in order to draw
  /// line instances
  /// </summary>
  public RectTransform lineSample;

  /// <summary>
  /// One entry per difficulty level; Setup clamps the level to the last entry, so any higher
  /// difficulty reuses it.
  /// </summary>
  [Serializable]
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

  private DifficultySettings settings;

  private int currentPoint;

  public List<Animator> CurrentPlacements { get; protected set; }

  public string showTrigger = "Show";
  public string enabledBool = "Enabled";
  public string firstBool = "IsFirst";
  public string lastBool = "IsLast";

  public string successTrigger = "Success";
  public string failureTrigger = "Failed";

  /// <summary>
  /// Draw a line from points to another one, and
  /// return it
  /// </summary>
  /// <param name="from"></param>
  /// <param name="to"></param>
  /// <returns></returns>
  public RectTransform DrawLineFromTo(RectTransform from, Vector2 to) {
    // Instantiate a sample as child from the given transform
    var line = Instantiate(lineSample, from);
    // Be sure it's valid
    line.gameObject.SetActive(true);
    // And place it at first so it's drawn behind the other objects
    line.SetAsFirstSibling();
    // Point the line to its destination
    ChangeLineDestination(line, to);

    return line;
  }

  /// <summary>
  /// Scales the line along x by the distance and rotates it toward the target. This assumes the
  /// sample points along +x with unit length. Example: parent at (0,0), target (30,40) gives length
  /// 50 times the sample's x scale at about 53.13 degrees.
  /// </summary>
  public void ChangeLineDestination(RectTransform line, Vector2 to) {
    // Get the distance from the point delta
    var v = to - (Vector2)line.parent.localPosition;
    // Save the line scale
    var scale = lineSample.localScale;
    scale.x *= v.magnitude;
    // Assign new scale according to vector distance
    line.localScale = scale;
    // Set angle in euler's angle to draw the line
    line.localRotation = Quaternion.Euler(Vector3.forward * Mathf.Rad2Deg * Mathf.Atan2(v.y, v.x));
  }

  protected override void Setup() {
    // A difficulty past the end uses the last entry; an empty array throws here.
    settings = difficultySettings[Mathf.Min(Difficulty, difficultySettings.Length - 1)];

    currentPoint = 0;
    // A fresh list each round; CleanUp sets it back to null.
    CurrentPlacements = new List<Animator>();
  }

  protected override void OnFailure() {
    foreach (var placement in CurrentPlacements) {
      // BroadcastMessage reaches the child number component, which raises its onFailure event.
      placement.BroadcastMessage("OnFailure");
    }
  }

  protected override IEnumerator Minigame() {
    // No delay between placements; the index i is each point's order in the chain.
    yield return StartCoroutine(this.RandomPlacements(refNumber, randomPlacements, settings.numberOfPoints, 0, (i, placement) => {
      placement.SetBool(firstBool, i == 0);
      placement.SetBool(lastBool, i == settings.numberOfPoints - 1);
      // currentPoint is still 0 here, so only index 0 starts enabled.
      placement.SetBool(enabledBool, currentPoint >= i);
      placement.SetTrigger(showTrigger);

      // The index becomes the number the drag logic compares against.
      placement.BroadcastMessage("SetupReference", i);
      placement.BroadcastMessage("ChangeSprite", refNumbers[i % refNumbers.Length]);

      CurrentPlacements.Add(placement);
    }));
    // The time limit starts only after every point has been placed.
    yield return new WaitForSeconds(settings.time);
  }

  protected override void CleanUp() {
    if (CurrentPlacements == null) {
      return;
    }

    foreach (var placement in CurrentPlacements) {
      // Unity's null check skips placements that are already destroyed.
      if (placement) {
        Destroy(placement.gameObject);
      }
    }
    // Null marks that no round is in progress, so a second CleanUp returns early.
    CurrentPlacements = null;
  }

}
