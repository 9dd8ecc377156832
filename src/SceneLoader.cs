/// <summary>
/// Exposes loading a scene by name through a public method.
/// </summary>
public class SceneLoader:ExtendedMonoBehaviour
{
    public void Load(string scene)
    {
        LoadScene(scene);
    }
}
