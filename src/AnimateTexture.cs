/*
 * Scrolls shader offsets on this object's material every frame. `_Offset` always moves,
 * `_AnimationNoise` moves only while `noiseSpeed` is nonzero, and `_AnimationSecondaryNoise` moves
 * only when both noise speeds are nonzero.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class AnimateTexture : MonoBehaviour
{
    public float speed = 1.0f;
    public float noiseSpeed;
    public float secondaryNoiseSpeed;

    protected float offset;
    protected float offsetNoise;
    protected float offsetSecondaryNoise;
    protected Material material;


    void Start()
    {
        material = GetComponent<Renderer>().material;
    }

    void Update()
    {
        // The value sent is the one from the previous frame, so the first frame sends 0.
        material.SetFloat("_Offset", offset);
        offset += Time.deltaTime * speed;
        // `% 1` wraps positive offsets into [0, 1). A negative speed gives values in (-1, 0].
        offset %= 1.0f;

        if(noiseSpeed != 0)
        {
            material.SetFloat("_AnimationNoise", offsetNoise);
            offsetNoise += Time.deltaTime * noiseSpeed;
            offsetNoise %= 1.0f;
            if(secondaryNoiseSpeed != 0)
            {
                material.SetFloat("_AnimationSecondaryNoise", offsetSecondaryNoise);
                offsetSecondaryNoise += Time.deltaTime * secondaryNoiseSpeed;
                offsetSecondaryNoise %= 1.0f;
            }
        }
        
    }
}
