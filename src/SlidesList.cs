/*
 * Button handler that shows its slides in the controller, using the iOS list on iPhone players. It
 * shows nothing when objective is set but its objectiveName is not among the scene's current
 * dynamic objectives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SlidesList : MonoBehaviour {

    public SlidesController controller;

    public string[] slides;
    public string[] iOSSlides;
    public Objective objective;

    public void ShowSlides() {
        if (objective != null && !SwapScene.GetScene(this.transform).objectiveManager.currentDynamicObjectives.Select(o => o.objectiveName).Contains(objective.objectiveName)) {
            return;
        }
        controller.Show(Application.platform == RuntimePlatform.IPhonePlayer ? iOSSlides : slides);
    }

    void Start() {
        GetComponent<Button>().onClick.AddListener(ShowSlides);
    }
}
