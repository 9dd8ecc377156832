using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FirstStepsMinigameLinesRefNumber : MonoBehaviour,
  IBeginDragHandler,
  IDragHandler,
  IEndDragHandler
{

  public FirstStepsMinigameLines minigame;

  public UnityEvent onSuccess;
  public UnityEvent onFailure;
  public UnityEvent onDragWrong;
  public UnityEvent onDragWrongLast;
  public UnityEvent onDragRightLast;

  private Image image;

  public void OnFailure() {
    onFailure.Invoke();
  }

  public void SetupReference(int n) {
    number = n;
  }

  public void ChangeSprite(Sprite sprite) {
    image = image != null ? image : GetComponent<Image>();
    image.sprite = sprite;
    image.enabled = true;
  }

  /// <summary>
  /// Our number
  /// </summary>
  protected int number;

  /// <summary>
  /// Next number to have a
  /// look on
  /// </summary>
  protected int nextNumber;

  /// <summary>
  /// Current drawn lines
  /// </summary>
  protected Stack<RectTransform> lines;

  /// <summary>
  /// Current touched numbers
  /// </summary>
  protected List<FirstStepsMinigameLinesRefNumber> refs;

  /// <summary>
  /// Only number 0 can start a chain. A drag begun anywhere else leaves lines null, so OnDrag and
  /// OnEndDrag ignore it.
  /// </summary>
  public void OnBeginDrag(PointerEventData eventData) {
    // If it's not the first one, so return
    if (number != 0) {
      return;
    }

    // If success, don't do anything
    if (minigame.HasSuccess) {
      return;
    }
    // Next number to pass is the second one
    nextNumber = 1;

    // And instantiate the first line
    lines = new Stack<RectTransform>();

    // Get the local position position in the local area
    Vector2 localPosition;
    // The pointer is converted into randomPlacements space, the same space ChangeLineDestination
    // measures in.
    RectTransformUtility.ScreenPointToLocalPointInRectangle(
      minigame.randomPlacements,
      eventData.position,
      eventData.pressEventCamera,
      out localPosition
    );
    // The line hangs from the placement's parent object, not from this image, so it starts at the
    // point's centre.
    lines.Push(minigame.DrawLineFromTo(transform.parent.rectTransform(), localPosition));

    // Start touching first one!
    refs = new List<FirstStepsMinigameLinesRefNumber>();
  }

  public void OnDrag(PointerEventData eventData) {
    // If success, don't do anything
    if (minigame.HasSuccess) {
      return;
    }
    if (lines == null) {
      return;
    }

    // Get the local position position in the local area
    Vector2 localPosition;
    RectTransformUtility.ScreenPointToLocalPointInRectangle(
      minigame.randomPlacements,
      eventData.position,
      eventData.pressEventCamera,
      out localPosition
    );
    // References are in placement order, so each list index matches that point's number.
    var references = minigame.CurrentPlacements.Select(r => r.GetComponentInChildren<FirstStepsMinigameLinesRefNumber>()).ToList();
    foreach (var r in references) {
      // For all minigame instances,
      // check if the point is touched
      if (RectTransformUtility.RectangleContainsScreenPoint(r.rectTransform(), eventData.position, eventData.pressEventCamera)) {
        // If it's the right number
        if (r.number == nextNumber) {
          nextNumber++;
          // Snaps the open line onto the reached number's centre, then starts a new line from it
          // that follows the pointer.
          minigame.ChangeLineDestination(lines.Peek(), (Vector2)r.transform.parent.localPosition);
          lines.Push(minigame.DrawLineFromTo(r.transform.parent.rectTransform(), localPosition));

          refs.Add(r);

          // If size of lines stack = number of elements, end game
          if (nextNumber == minigame.CurrentPlacements.Count()) {
            // Nothing follows the last number, so its trailing line is hidden.
            lines.Peek().gameObject.SetActive(false);
            minigame.Success();
            foreach (var p in minigame.CurrentPlacements) {
              p.GetComponentInChildren<FirstStepsMinigameLinesRefNumber>().onSuccess.Invoke();
            }
            return;
          } else {
            r.onDragRightLast.Invoke();
          }
        }
        // If it's too far
        else if (r.number > nextNumber) {
          // End
          OnEndDrag(null);
          // Notify the wrong drag
          foreach (var u in references) {
            u.onDragWrong.Invoke();
          }
          r.onDragWrongLast.Invoke();

          // Restore to 0

          nextNumber = 0;

        }
        // Stop checking the other numbers
        break;
      } else {
        // Else setup to the current position
        minigame.ChangeLineDestination(lines.Peek(), localPosition);
      }
    }

  }

  /// <summary>
  /// After success, this returns early, so the drawn lines stay on screen.
  /// </summary>
  public void OnEndDrag(PointerEventData eventData) {
    if (minigame.HasSuccess) {
      return;
    }
    // If not initialized, return
    if (lines == null) {
      return;
    }

    // Kill all lines created
    foreach (var line in lines) {
      Destroy(line.gameObject);
    }
    lines = null;
    refs = null;
  }

  /// <summary>
  /// Lines are children of other placements, so they are removed explicitly when this number goes
  /// away.
  /// </summary>
  protected void OnDestroy() {
    if (lines == null) {
      return;
    }

    // Remove all the lines
    DestroyLines();
  }

  public void DestroyLines() {
    if (lines == null) {
      return;
    }

    foreach (var line in lines) {
      Destroy(line.gameObject);
    }
    lines = null;
  }

}
