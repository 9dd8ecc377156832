/*
 * Passes a pointer click on this object to the Selectable, logging each click first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectSelectable : MonoBehaviour, IPointerClickHandler
{
    public Selectable selectable;

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("OK");
        selectable.Select();
    }
}
