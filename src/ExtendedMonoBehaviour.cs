using UnityEngine;

/// <summary>
/// MonoBehaviour with shortcuts to the current scene's shared services.
/// </summary>
public class ExtendedMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// The manager's current scene.
    /// </summary>
    public SwapScene scene
    {
        get { return SwapScene.GetScene(transform); }
    }

    /// <summary>
    /// The shared saved entry of that type in the scene's Data.
    /// </summary>
    public T DataType<T>() where T : BaseData
    {
        return scene.data.dataOfType<T>();
    }

    public void LoadScene(string sceneName)
    {
        scene.manager.loadScene(sceneName);
    }

    public string TranslatedString(string key)
    {
        return scene.internationalization.getValue(key, null, null);
    }
}
