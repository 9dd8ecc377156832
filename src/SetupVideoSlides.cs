/*
 * Opens the first slide whose objective is unset or whose objectiveName is among the scene's
 * current dynamic objectives, and passes that slide's title and video to the controller. Later
 * matching slides are ignored, and nothing opens if none matches.
 */
using System.Linq;
using UnityEngine;

public class SetupVideoSlides : MonoBehaviour {

    [System.Serializable]
    public struct VideoSlide {
        public string title;
        public string video;
        public Objective objective;
    }

    public VideoSlidesController videoSlideController;
    public VideoSlide[] slides;

    public void Setup() {
        foreach (VideoSlide s in slides) {
            if (s.objective == null || SwapScene.GetScene(this.transform).objectiveManager.currentDynamicObjectives.Select(o => o.objectiveName).Contains(s.objective.objectiveName)) {
                videoSlideController.SetupTitle(s.title);
                videoSlideController.Open(s.video);
                break;
            }
        }
    }
}
