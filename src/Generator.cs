/*
 * Base for components that produce prefab objects. By default the path and name pass through
 * unchanged, no object is made, and both the frame step and the mode change return false.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
    virtual public string prefabPath(string path)
    {
        return path;
    }

    virtual public string prefabName(string name)
    {
        return name;
    }

    virtual public GameObject generatePrefabGameObject(Generator obj)
    {
        return null;
    }

    virtual public bool executeInFrame(bool isPlaying)
    {
        return false;
    }

    virtual public bool changeMode(bool playMode)
    {
        return false;
    }
}
