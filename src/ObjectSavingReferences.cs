/*
 * Maps string ids to GameObjects: the serialized objects array becomes a dictionary on the first
 * Objects access and stays cached; duplicate ids make ToDictionary throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectSavingReferences : ScriptableObject {

  [System.Serializable]
  public class Object {
    public string id;
    public GameObject obj;

    public Object(string id, GameObject obj) {
      this.id = id;
      this.obj = obj;
    }
  }

  [SerializeField]
  protected Object[] objects;

  protected Dictionary<string, GameObject> objs;

  public Dictionary<string, GameObject> Objects => objs ?? (objs = objects.ToDictionary(o => o.id, o => o.obj));

}
