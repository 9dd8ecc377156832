/*
 * A grid layout that recomputes cellSize whenever its rect changes so cells keep aspectRatio
 * (width over height), e.g. 300 wide, 3 fixed columns, ratio 2 gives 100 by 50 cells; flexible
 * grids keep their cellSize.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutGroupWithConstantAspectRatio : GridLayoutGroup {

  public float aspectRatio = 1;

  protected override void OnRectTransformDimensionsChange() {
    switch (constraint) {
      case Constraint.FixedColumnCount:
        cellSize = new Vector2(rectTransform.rect.width / constraintCount, rectTransform.rect.width / constraintCount / aspectRatio);
        break;
      case Constraint.FixedRowCount:
        cellSize = new Vector2(rectTransform.rect.height / constraintCount * aspectRatio, rectTransform.rect.height / constraintCount);
        break;
    }

    base.OnRectTransformDimensionsChange();
  }
}
