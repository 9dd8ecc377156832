/*
 * Each frame, clicks this object's button when the key, Escape by default, goes down while the
 * button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerButtonWithKey : MonoBehaviour
{
    Button button;
    public KeyCode key = KeyCode.Escape;

    void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        if (button.IsInteractable() && Input.GetKeyDown(key))
            button.onClick.Invoke();
    }
}
