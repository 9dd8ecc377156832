/*
 * Saves an input field's text in PlayerPrefs under a key from SampleUtils.UniqueName, restoring it
 * on wake and saving when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(InputField))]
    public class RememberValueInputField : MonoBehaviour
    {
        InputField inputField;
        string uniqueName;

        void Awake()
        {
            inputField = GetComponent<InputField>();
            uniqueName = SampleUtils.UniqueName(transform);
            // The current text is the default, so it stays when nothing was saved yet.
            inputField.text = PlayerPrefs.GetString(uniqueName, inputField.text);
            inputField.onEndEdit.AddListener(OnEndEdit);
        }

        private void OnEndEdit(string value)
        {
            PlayerPrefs.SetString(uniqueName, value);
        }
    }
}
