/*
 * Logs a message and invokes onAwake when the component awakes.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnAwake : MonoBehaviour {

  public UnityEvent onAwake;

  void Awake() {
    Debug.Log("ok");
    onAwake.Invoke();
  }
}
