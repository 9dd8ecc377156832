using DigitalRubyShared;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class InputFeto : MonoBehaviour {

  /// <summary>
  /// Scale gestures accumulate multiplicatively; 1.2 zooms one step in and 1/1.2 one step out.
  /// </summary>
  public float inStepThreshold = 1.2f;
  public float outStepThreshold = 1 / 1.2f;

  public float panMultiplier = 1.0f;

  /// <summary>
  /// Indexed by stepCounter, which ranges 0..2, so this and materialsPerStep need at least three
  /// entries.
  /// </summary>
  public float[] scalePerStep = new[] { 1.0f, 1.2f, 1.44f };

  /// <summary>
  /// A negative value keeps the Fingers default DPI.
  /// </summary>
  public int dpi = -1;

  /// <summary>
  /// Movements for feto
  /// are decided in this reference
  /// frame.
  /// </summary>
  public BoxCollider2D referenceBoxMovement;

  /// <summary>
  /// Materials for renderers
  /// per step of zooming
  /// </summary>
  public Material[] materialsPerStep;

  /// <summary>
  /// Indicator rendered
  /// </summary>
  public Renderer indicatorsRenderer;

  public Animator logoAnimator;

  public string hideLogoTrigger = "HideLogo";

  public string showLogoTrigger = "ShowLogo";

  public float timeToShowTriggerAgain = 1;

  public bool CanHideLogo { get; set; }

  private ScaleGestureRecognizer scaleGesture;
  private PanGestureRecognizer panGesture;

  private float stepIncrement;
  private int stepCounter;
  private BoxCollider2D selfCollider;

  private Vector3? oldLossyScale;
  private float? oldPanMultiplier;
  private float panFactor;
  private bool currentTouch;

  /// <summary>
  /// Sets currentTouch as a side effect. Counts any touch or mouse buttons 0 and 1.
  /// </summary>
  private bool IsTouching() {
    // If touch detected, return true
    currentTouch = true;
    if (Input.touchCount != 0) {
      return true;
    }
    for (var i = 0; i < 2; ++i) {
      if (Input.GetMouseButton(i)) {
        return true;
      }
    }
    currentTouch = false;
    return false;
  }

  private bool IsNotTouching() {
    return !IsTouching();
  }

  IEnumerator Start() {
    scaleGesture = new ScaleGestureRecognizer();
    scaleGesture.StateUpdated += ScaleGestureCallback;
    FingersScript.Instance.AddGesture(scaleGesture);

    panGesture = new PanGestureRecognizer();
    panGesture.StateUpdated += PanGestureCallback;
    FingersScript.Instance.AddGesture(panGesture);

    //Force to have desired dpi
    if (dpi >= 0) {
      FingersScript.Instance.DefaultDPI = dpi;
    }

    // Wait until i stop touching
    yield return new WaitWhile(IsTouching);

    while (true) {
      // Wait until i start touching
      yield return new WaitWhile(IsNotTouching);

      // Stop current show
      StopCoroutine("Show");

      // Hide logo again
      logoAnimator.SetTrigger(hideLogoTrigger);

      // Wait until i stop touching and the logo can be hidden
      yield return new WaitWhile(() => IsTouching() || !CanHideLogo);

      // If no hide, start again
      if (!CanHideLogo) {
        continue;
      }

      // Consider it's touching to avoid bad minigame situation
      currentTouch = true;

      // Wait until no touch happened for the given time
      while (currentTouch) {
        yield return new WaitWhile(IsTouching);
        var startingTime = Time.time;
        // Ends at a touch, which sets currentTouch and starts the wait again once it is released,
        // or after timeToShowTriggerAgain seconds with no touch, or when hiding is no longer allowed.
        yield return new WaitWhile(() => Time.time - startingTime < timeToShowTriggerAgain && CanHideLogo && !IsTouching());
        if (!CanHideLogo) {
          break;
        }
      }

      // If the logo can't be hidden anymore,
      // start again without showing it
      if (!CanHideLogo) {
        continue;
      }

      // If i'm not touching, we are sure time seconds has been passed, so show the logo!
      logoAnimator.SetTrigger(showLogoTrigger);
    }
  }

  private void ScaleGestureCallback(GestureRecognizer gesture) {
    bool zoomed = false;
    switch (gesture.State) {
      case GestureRecognizerState.Began:
        // A new gesture resets the accumulated factor.
        stepIncrement = 1;
        break;
      case GestureRecognizerState.Executing:
        // ScaleMultiplier is the per-update factor, so the product is the total since the last
        // step. Example: 1.1 × 1.1 = 1.21 ≥ 1.2 steps in.
        stepIncrement = stepIncrement * scaleGesture.ScaleMultiplier;
        // The step counter stays within 0..2.
        if (stepIncrement >= inStepThreshold && stepCounter < 2) {
          zoomed = true;
          stepCounter++;
        } else if (stepIncrement <= outStepThreshold && stepCounter > 0) {
          zoomed = true;
          stepCounter--;
        }
        break;
    }
    if (zoomed) {
      // Setup scale to n-th step
      stepIncrement = 1;
      var scale = scalePerStep[stepCounter];
      transform.localScale = new Vector3(scale, scale, 1);
      // Set new material indicator
      indicatorsRenderer.sharedMaterial = materialsPerStep[stepCounter];
      // And ensure that we are in valid boundaries!
      SetupMovement(Vector2.zero);
    }
  }

  /// <summary>
  /// Performs a movement to the gameObject.
  /// Limits movements according to the
  /// referenceFrame Collider2D.
  /// </summary>
  /// <param name="movement"></param>
  private void SetupMovement(Vector2 movement) {
    selfCollider = selfCollider ?? GetComponent<BoxCollider2D>();
    // The clamp range is valid when this collider is larger than the reference box, and keeps it
    // covering that box. Example: reference x from -1 to 1 and self x from -2 to 2 allow moves
    // from -1 to 1.
    var bottomLeftMovement = referenceBoxMovement.bounds.max - selfCollider.bounds.max;
    var topRightMovement = referenceBoxMovement.bounds.min - selfCollider.bounds.min;
    movement.x = Mathf.Clamp(movement.x, bottomLeftMovement.x, topRightMovement.x);
    movement.y = Mathf.Clamp(movement.y, bottomLeftMovement.y, topRightMovement.y);
    transform.position += (Vector3)movement;
  }

  private void PanGestureCallback(GestureRecognizer gesture) {
    // If object destroyed, return
    if (transform == null) {
      return;
    }

    // Recomputed only when the scale or multiplier changes. A larger scale slows panning; scale
    // (1.2,1.2) divides by about 1.697.
    if (oldLossyScale != transform.lossyScale || oldPanMultiplier != panMultiplier) {
      oldLossyScale = transform.lossyScale;
      oldPanMultiplier = panMultiplier;
      panFactor = panMultiplier / ((Vector2)oldLossyScale.Value).magnitude;
    }

    // Get the movement vector
    var movement = new Vector2(panGesture.DeltaX, panGesture.DeltaY) * panFactor;
    // And setup its movement
    SetupMovement(movement);
  }
}
