/*
 * Stores a string reference on a GameObject; this component does nothing with it.
 */
using UnityEngine;

public class ObjectSavingReference : MonoBehaviour {

  public string reference;

}
