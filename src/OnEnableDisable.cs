/*
 * Forwards the component's enable and disable callbacks to inspector-assigned events.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnEnableDisable : MonoBehaviour {

  public UnityEvent onEnable;
  public UnityEvent onDisable;

  public void OnEnable() {
    onEnable.Invoke();
  }

  public void OnDisable() {
    onDisable.Invoke();
  }

}
