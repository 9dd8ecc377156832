using UnityEngine;

/// <summary>
/// On a video scene's root: told swapWithMessage (SwapAfterVideo, when its video ends), has the
/// scene manager load sceneName.
/// </summary>
public class SwapWithMessage : MonoBehaviour
{
    public string sceneName;

    protected void swapWithMessage()
    {
        SwapScene.GetScene(transform).manager.loadScene(sceneName);
    }
}
