/*
 * Saves a toggle's state in PlayerPrefs as 1 or 0 under a key from SampleUtils.UniqueName,
 * restoring it on wake and saving each change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Toggle))]
    public class RememberValueToggle : MonoBehaviour
    {
        Toggle toggle;
        string uniqueName;

        void Awake()
        {
            toggle = GetComponent<Toggle>();
            uniqueName = SampleUtils.UniqueName(transform);
            // Any nonzero stored value reads as on; restoring before the listener is added keeps
            // it from being saved back.
            toggle.isOn = PlayerPrefs.GetInt(uniqueName, toggle.isOn ? 1 : 0) != 0;
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(bool value)
        {
            PlayerPrefs.SetInt(uniqueName, value ? 1 : 0);
        }
    }
}
