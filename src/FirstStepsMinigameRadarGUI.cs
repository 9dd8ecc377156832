/*
 * Moves a UI point inside its parent to mirror the radar minigame's equilibrium. OnEnable centres
 * innerArea with a size fraction of minigame.Size, e.g. Size 0.6 gives anchors 0.2 to 0.8, and
 * Update places the point each frame.
 */
using UnityEngine;

public class FirstStepsMinigameRadarGUI : MonoBehaviour {

  public FirstStepsMinigameRadar minigame;

  public RectTransform point;
  public RectTransform referenceInnerArea;
  public RectTransform innerArea;

  public void OnEnable() {
    innerArea.anchorMax = Vector3.one * (1 - (1 - minigame.Size) * 0.5f);
    innerArea.anchorMin = Vector3.one * (1 - minigame.Size) * 0.5f;
  }

  void Update() {
    var parent = point.parent.rectTransform();

    var innerCorners = new Vector3[4];
    var parentCorners = new Vector3[4];
    referenceInnerArea.GetWorldCorners(innerCorners);
    parent.GetWorldCorners(parentCorners);
    // Ratio of the reference inner area's width to the parent's, used both to scale the lerp range
    // and to set the clamp limits.
    var bounds = Mathf.Abs((innerCorners[2].x - innerCorners[0].x) / (parentCorners[2].x - parentCorners[0].x));
    var boundsY = Mathf.Abs((innerCorners[3].y - innerCorners[1].y) / (parentCorners[3].y - parentCorners[1].y));
    // Equilibrium is scaled by Size and mapped from -1..1 to 0..1, e.g. EquilibriumX 1 with Size
    // 0.5 gives 0.75.
    var x = Mathf.Clamp((minigame.EquilibriumX * minigame.Size * 0.5f + 0.5f), (0.5f - 0.5f / bounds), (0.5f + 0.5f / bounds));
    var y = Mathf.Clamp((minigame.EquilibriumY * minigame.Size * 0.5f + 0.5f), (0.5f - 0.5f / boundsY), (0.5f + 0.5f / boundsY));
    point.anchoredPosition = new Vector2(Mathf.LerpUnclamped(parent.rect.min.x * bounds, parent.rect.max.x * bounds, x), Mathf.LerpUnclamped(parent.rect.min.y * boundsY, parent.rect.max.y * boundsY, y));
  }


}
