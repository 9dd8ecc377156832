/*
 * Toggles a popup menu: one click instantiates PopupPrefab under the parent canvas and fills it
 * with MenuItems through Popup.AddItem, the next click destroys it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class MoreButton : MonoBehaviour
    {
        public GameObject PopupPrefab;
        public PopupMenuItem[] MenuItems;
        GameObject popup;

        /// <summary>
        /// Returns the first active MoreButton in the scene, or null when there is none.
        /// </summary>
        public static MoreButton FindInstance()
        {
            return MonoBehaviour.FindObjectOfType<MoreButton>();
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (popup != null)
            {
                Destroy(popup);
                // Cleared at once because Destroy takes effect at frame end, and this null check
                // decides what the next click does.
                popup = null;
            }
            else
            {
                // worldPositionStays false keeps the prefab's local layout relative to the canvas.
                popup = Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);
                Popup popupComp = popup.GetComponent<Popup>();
                foreach (var menuItem in MenuItems)
                {
                    popupComp.AddItem(menuItem.label, menuItem.action);
                }
            }
        }

        /// <summary>
        /// Label and callback of one menu entry; both are readonly, so an entry is fixed once
        /// constructed.
        /// </summary>
        public struct PopupMenuItem
        {
            public readonly string label;
            public readonly UnityAction action;

            public PopupMenuItem(string label, UnityAction action)
            {
                this.label = label;
                this.action = action;
            }
        }
    }
}
