/*
 * Sets the alpha of this renderer's material, fetched once on first use. The inverted form sets 1
 * - alpha; for example, 0.25 becomes 0.75.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SetupMaterialAlpha : MonoBehaviour
{
    Material material;

    public void SetupAlpha(float alpha)
    {
        if (material == null)
            material = GetComponent<Renderer>().material;

        print(alpha);
        var color = material.color;
        color.a = alpha;
        material.color = color;
    }

    public void SetupAlphaInverted(float alpha)
    {
        SetupAlpha(1 - alpha);
    }
}
