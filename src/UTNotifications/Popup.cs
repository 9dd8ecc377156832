/*
 * Builds popup menu entries: each AddItem instantiates ItemPrefab under this object, puts the
 * label on its first Text and wires its first Button to the action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UTNotifications
{
    public class Popup : MonoBehaviour
    {
        public GameObject ItemPrefab;

        public void AddItem(string label, UnityAction action)
        {
            GameObject item = Instantiate(ItemPrefab, transform, false);
            Text text = item.GetComponentInChildren<Text>();
            text.text = label;
            Button button = item.GetComponentInChildren<Button>();
            button.onClick.AddListener(action);
        }
    }
}
