/*
 * Keeps the renderer's realtime GI emission at color while enabled, even in the editor, and black
 * otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Emission : MonoBehaviour
{
    void OnEnable()
    {
        DynamicGI.SetEmissive(GetComponent<Renderer>(), color);
    }
    
    void OnDisable()
    {
        DynamicGI.SetEmissive(GetComponent<Renderer>(), Color.black);
    }

    public Color color = Color.white;
}
