/*
 * Both Unity callbacks are empty, so the component runs no code.
 */
using UnityEngine;

public class SkipMaterialSettings : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
