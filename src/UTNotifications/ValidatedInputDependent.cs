/*
 * Makes a button interactable only while every linked ValidatedInputField matches its pattern,
 * checking each frame. With AllowWhenPushDisabled set and neither Firebase nor Amazon push enabled
 * in Settings, it disables itself at start and leaves the button as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ValidatedInputDependent : MonoBehaviour
    {
        public bool AllowWhenPushDisabled;
        public ValidatedInputField[] ValidatedInputFields;
        Button button;

        private void Start()
        {
            if (AllowWhenPushDisabled && !PushNotificationsEnabled())
            {
                enabled = false;
            }
            else
            {
                button = GetComponent<Button>();
            }
        }

        private void Update()
        {
            bool valid = true;
            // Stops at the first invalid field; an empty array leaves the button interactable.
            foreach (ValidatedInputField inputField in ValidatedInputFields)
            {
                if (!inputField.IsValid())
                {
                    valid = false;
                    break;
                }
            }
            button.interactable = valid;
        }

        /// <summary>
        /// True when Firebase or Amazon push notifications are enabled in Settings.
        /// </summary>
        bool PushNotificationsEnabled()
        {
            return Settings.Instance.PushNotificationsEnabledFirebase
                || Settings.Instance.PushNotificationsEnabledAmazon;
        }
    }
}
