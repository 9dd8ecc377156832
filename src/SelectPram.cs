/// <summary>
/// Stores the chosen pram index, calls insert(true) on its info, then loads the scene indexed by
/// the outdoor selection.
/// </summary>
public class SelectPram : ExtendedMonoBehaviour
{
    public ObjectViewer outdoorSelector;
    public ObjectViewer pramSelector;

    public void Play()
    {
        GeneratePram.pram = pramSelector.currentInfo.index;
        pramSelector.currentInfo.insert(true);
        LoadScene(outdoorSelector.currentInfo.index);
    }
}
