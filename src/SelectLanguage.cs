/*
 * Language button: at start it marks its SelectableText as activated when its language is the
 * current one, and selecting it switches the language, refreshes the scene's synchronized texts
 * and notifies ancestors.
 */
using UnityEngine;

[RequireComponent(typeof(SelectableText))]
public class SelectLanguage : MonoBehaviour
{
    public string language;

    protected LanguageSelector i18n;
    protected SelectableText selectableText;
    protected SwapScene scene;

    protected void Start()
    {
        scene = SwapScene.GetScene(transform);
        i18n = scene.internationalization as LanguageSelector;

        selectableText = GetComponent<SelectableText>();
        selectableText.activated = i18n.currentLanguage().lang == language;
        selectableText.setup();
    }

    protected void ActionSelected()
    {
        i18n.setupLanguage(language);

        // Inactive objects are included, but only synchronizers whose updated flag is set are
        // refreshed and then have their resizeText rect regenerated.
        foreach (SyncronizeOverText sync in scene.GetComponentsInChildren<SyncronizeOverText>(true))
        {
            if (sync.updated == true)
            {
                sync.update();
                resizeText resize = sync.GetComponent<resizeText>();
                if (resize != null) resize.generateRect();
            }
        }

        // Goes to any ancestor with setupNotifications; none is required to exist.
        SendMessageUpwards("setupNotifications", SendMessageOptions.DontRequireReceiver);
    }
}
