/*
 * Greys out a button's label while the button is not interactable and restores its starting color
 * when it becomes interactable again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ButtonHelper : MonoBehaviour
    {
        /// <summary>
        /// Grey given as 0–255 channel values scaled to Unity's 0–1 range.
        /// </summary>
        public Color DisabledColor = new Color(118 / 255.0f, 123 / 255.0f, 126 / 255.0f);

        Button button;
        Text text;
        Color initialColor;
        /// <summary>
        /// Starts true, so a button already disabled at start is greyed on the first Update.
        /// </summary>
        bool lastInteractable = true;

        private void Start()
        {
            button = GetComponent<Button>();
            text = transform.GetComponentInChildren<Text>();
            initialColor = text.color;
        }

        private void Update()
        {
            // The color is written only when interactable flips, not every frame.
            if (lastInteractable != button.interactable)
            {
                lastInteractable = button.interactable;
                text.color = lastInteractable ? initialColor : DisabledColor;
            }
        }
    }

}
