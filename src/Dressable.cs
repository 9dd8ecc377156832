using UnityEngine;

/// <summary>
/// A garment: the clothes layer it is worn in, how thick it is, and the body parts (hide list
/// names) it covers.
/// </summary>
public class Dressable : MonoBehaviour
{
    public string layer;
    public float tickness;
    public string[] hideNames;
}
