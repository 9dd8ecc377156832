/*
 * Checks an input field's text against RequiredPattern and shows a child named Incorrect while it
 * does not match. Awake builds the regex and subscribes to edits, Start checks once so the marker
 * is right before any typing, and ValidatedInputDependent polls IsValid.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(InputField))]
    public class ValidatedInputField : MonoBehaviour
    {
        public string RequiredPattern;
        Regex regex;
        InputField inputField;
        GameObject incorrect;

        public bool IsValid()
        {
            // An unanchored pattern may match anywhere, so "\d+" accepts "ab1"; add ^ and $ to
            // require the whole text.
            return regex.IsMatch(inputField.text);
        }

        public string text
        {
            get { return inputField.text; }
            set { inputField.text = value; }
        }

        void Awake()
        {
            // Built once, so changing RequiredPattern after Awake has no effect.
            regex = new Regex(RequiredPattern);
            inputField = GetComponent<InputField>();
            incorrect = transform.Find("Incorrect").gameObject;
            inputField.onValueChanged.AddListener(OnValueChanged);
        }

        private void Start()
        {
            OnValueChanged(inputField.text);
        }

        private void OnValueChanged(string value)
        {
            incorrect.SetActive(!IsValid());
        }
    }
}
