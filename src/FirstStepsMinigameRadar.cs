/*
 * Extends the arrows minigame with device tilt: Minigame starts a coroutine that each frame sets
 * ExternalForce to Input.acceleration rotated by baseAngle around the x axis, then runs the base
 * game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstStepsMinigameRadar : FirstStepsMinigameArrows {

  public float baseAngle = 45.0f;

  protected override IEnumerator Minigame() {
    StartCoroutine("AccellerometerManagement");
    return base.Minigame();
  }

  protected IEnumerator AccellerometerManagement() {
    var quaternionRotation = Quaternion.Euler(new Vector3(baseAngle, 0, 0));
    while (true) {
      print(Input.acceleration);
      ExternalForce = quaternionRotation * Input.acceleration;
      yield return null;
    }
  }

}
