/*
 * Cycles a child Text through the texts array: Start shows the first entry and each Toggle
 * advances one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleText : MonoBehaviour
{
    Text btnText;
    int textIdx;
    public string[] texts = { "REC", "STOP" };

    void Start()
    {
        textIdx = 0;
        btnText = GetComponentInChildren<Text>();
        SetText();
    }

    public void Toggle()
    {
        if (texts.Length > 0)
        {
            textIdx += 1;
            // With two texts the index goes 0, 1, 0.
            textIdx %= texts.Length;
            SetText();
        }
    }

    void SetText()
    {
        if (btnText != null && texts != null && texts.Length > 0)
        {
            btnText.text = texts[textIdx];
        }
    }
}
