/*
 * Drives a multi-step new-account panel whose canvases show one at a time: Step advances to the
 * next, and back only leaves from the first. Enabling registers the panel on the scene's back
 * stack and fades it in. Disabling fades it out, rewinds to the first canvas and, unless back
 * already handled it, calls goBack on the stack. Done resets the room, objective, object, status
 * and dressing data, then marks those, along with the baby and game data, as changed.
 */
using UnityEngine;

[RequireComponent(typeof(FadeCanvas))]
public class SetupNewAccount : MonoBehaviour, IBackStack
{
    public Canvas[] canvases;
    public string tutorialScene = "Nursery";
    public string gameScene = "stanzetta";
    public string[] babyStrings;
    public int[] babyInts;
    public bool[] babyBools;

    public BackStack backStack;

    private int current;
    /// <summary>
    /// Set by back() so that OnDisable does not call backStack.goBack a second time.
    /// </summary>
    private bool goneBack;

    private FadeCanvas fadeCanvas;

    void Awake()
    {
        backStack = SwapScene.GetScene(transform).backStack;
    }

    void OnEnable()
    {
        foreach (Canvas canvas in canvases)
        {
            canvas.enabled = false;
        }
        // Every canvas is hidden first, so only the first is visible when the panel opens.
        canvases[current = 0].enabled = true;

        backStack.addToStack(this);
        goneBack = false;

        if (fadeCanvas == null)
        {
            fadeCanvas = GetComponent<FadeCanvas>();
        }
        fadeCanvas.Fade(true);
    }

    void OnDisable()
    {
        if (fadeCanvas == null)
        {
            fadeCanvas = GetComponent<FadeCanvas>();
        }
        // The canvas is captured before current is reset, so the fade callback hides the one that
        // was actually showing.
        var shown = canvases[current];
        fadeCanvas.Fade(false, () =>
        {
            shown.enabled = false;
        });
        current = 0;
        if (!goneBack)
        {
            backStack.goBack(this);
        }
        StopAllCoroutines();
    }

    public void Step()
    {
        canvases[current].enabled = false;
        // A next canvas must exist, or the index goes out of range.
        canvases[++current].enabled = true;
    }

    public bool back()
    {
        // Back is consumed only on the first canvas; on later ones this returns false and changes
        // nothing.
        if (current != 0) return false;
        goneBack = true;
        enabled = false;
        SendMessageUpwards("goBack");
        return true;
    }

    public void Done()
    {
        SwapScene scene = SwapScene.GetScene(transform);

        BabyData babyData = scene.data["baby"].data as BabyData;
        GameData gameData = scene.data["game"].data as GameData;
        
        RoomData roomData = scene.data["room"].data as RoomData;
        ObjectiveManager.ObjectiveData objectiveData = scene.data["objectives"].data as ObjectiveManager.ObjectiveData;
        ObjectsData objectsData = scene.data["objects"].data as ObjectsData;
        BabyStatusData statusData = scene.data["babyStatus"].data as BabyStatusData;
        CharacterManageDresses.DressingData dresses = scene.data["dressed"].data as CharacterManageDresses.DressingData;

        roomData.reset();
        objectiveData.reset();
        // Objects use fastReset, while the other data sets use reset.
        objectsData.fastReset();
        statusData.reset();
        dresses.reset();
        
        roomData.change();
        objectiveData.change();
        objectsData.change();
        statusData.change();
        dresses.change();

        babyData.change();
        gameData.change();
    }
}
