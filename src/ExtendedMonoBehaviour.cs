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

    /// <summary>
    /// The shop, kept with the manager.
    /// </summary>
    public Shop Shop
    {
        get { return scene.shop; }
    }

    /// <summary>
    /// Shows the scene's waiting spinner, or takes it away.
    /// </summary>
    public void SetLoading(bool loading)
    {
        if (loading)
        {
            scene.waiter.startWait();
        }
        else
        {
            scene.waiter.stopWait();
        }
    }
}
