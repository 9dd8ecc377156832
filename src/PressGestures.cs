/*
 * Counts pointer enter and down against exit and up, so onPressed fires only when the pointer is
 * both over the object and held. For example, enter gives 1 and down gives 2, which fires
 * onPressed. Exit then drops the count to 1 and fires onUnpressed. OnEnable resets the count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PressGestures : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEvent onPressed, onUnpressed;

    int counter;
    bool pressed;

    void OnEnable()
    {
        counter = 0;
        pressed = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if ((counter += 1) == 2 && !pressed)
        {
            pressed = true;
            onPressed.Invoke();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnPointerDown(null);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if ((counter -= 1) < 2 && pressed)
        {
            pressed = false;
            onUnpressed.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnPointerUp(null);
    }
}
