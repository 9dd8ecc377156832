/*
 * Gives all tagged TextMeshPro children one shared font size. Each text auto-sizes under maxSize,
 * the smallest resulting size is found, and every text's maximum is then lowered to it. Setup
 * reruns on validation, on each GUI layout event, and after any collected text changes its
 * properties.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



[ExecuteInEditMode]
public class UniformTextSize : MonoBehaviour {

    public string[] tags;

    public float minSize = 2;
    public float maxSize = 20;

    private List<TMPro.TMP_Text> texts = new List<TMPro.TMP_Text>();

    // Use this for initialization
    void Start () {
        // Includes inactive children. Only texts found here at Start take part.
        texts = GetComponentsInChildren<TMPro.TMP_Text>(true).Where(t => tags.Contains(t.gameObject.tag)).ToList();

        foreach (var t in texts) {
            t.fontSizeMin = minSize;
            t.fontSizeMax = maxSize;
        }

        Setup();
    }

    void OnValidate () {
        Setup();
    }

    void LateUpdate () {
        foreach (var t in texts) {
            if (t.havePropertiesChanged) {
                Setup();
                break;
            }
        }
    }

    void OnGUI() {
        if (Event.current.type == EventType.Layout) {
            Setup();
        }
    }

    private void Setup() {
        // -1 marks that no size has been read yet. With no texts, both loops do nothing.
        float minimalSize = -1;

        foreach (var t in texts) {
            // The ceiling is raised back first; otherwise the previous shared minimum would cap
            // the measurement. Example: sizes 14, 18 and 12 cap every text at 12.
            t.fontSizeMax = maxSize;
            t.ForceMeshUpdate();

            minimalSize = (minimalSize < 0) ? t.fontSize : Mathf.Min(minimalSize, t.fontSize);
        }

        foreach (var t in texts) {
            t.fontSizeMax = minimalSize;
        }
    }
}
