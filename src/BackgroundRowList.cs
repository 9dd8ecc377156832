/*
 * Gives each child Image a sprite from lines, cycling through the array by child index. This
 * reapplies when the component is enabled, edited in the inspector, when its children change, and
 * when a sprite is replaced, and it also runs in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class BackgroundRowList : MonoBehaviour
{
    public Sprite[] lines;

    private int elementToChange;

    void OnEnable()
    {
        Setup();
    }

    void OnValidate()
    {
        if (enabled)
        {
            Setup();
        }
    }

    void OnTransformChildrenChanged()
    {
        if (enabled)
        {
            Setup();
        }
    }

    void Setup()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Image image = transform.GetChild(i).GetComponent<Image>();

            if (image)
            {
                // With three sprites, child 4 gets lines[1], and an empty array clears every
                // override.
                image.overrideSprite = lines.Length == 0 ? null : lines[i % lines.Length];
            }
        }
    }

    public void SetElementToChange(int i)
    {
        elementToChange = i;
    }

    public void ChangeElement(Sprite s)
    {
        // SetElementToChange must be called first with an index inside the array.
        lines[elementToChange] = s;

        Setup();
    }
}
