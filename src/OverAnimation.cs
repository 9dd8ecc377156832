/*
 * Sets the Animator's "Over" bool to true when the pointer enters this object and false when it
 * leaves, using the Animator fetched in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
public class OverAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

  private Animator animator;

  #region IPointerEnterHandler implementation

  public void OnPointerEnter (PointerEventData eventData) {
    animator.SetBool("Over", true);
  }

  #endregion

  #region IPointerExitHandler implementation

  public void OnPointerExit (PointerEventData eventData) {
    animator.SetBool("Over", false);
  }

  #endregion

  private void Start() {
    animator = GetComponent<Animator>();
  }
}
