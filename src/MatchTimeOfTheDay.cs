/*
 * Every updateTime seconds, writes the local time of day as a fraction of a day to the animator
 * float, e.g. 18:00 gives 0.75.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class MatchTimeOfTheDay : MonoBehaviour {

  public float updateTime = 60;
  public string parameter = "TimeOfTheDay";

  IEnumerator Start() {
    var animator = GetComponent<Animator>();
    while (true) {
      animator.SetFloat(parameter, (float)DateTime.Now.TimeOfDay.TotalDays);
      yield return new WaitForSeconds(updateTime);
    }
  }
}
