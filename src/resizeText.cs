using UnityEngine;

/// <summary>
/// Touch area that follows its text: generateRect sets the DropAreaRect to the screen rect of the
/// text's renderer, as needed after the text changed.
/// </summary>
[RequireComponent(typeof(DropAreaRect), typeof(Renderer))]
public class resizeText : MonoBehaviour
{
    public void generateRect()
    {
        Bounds b = GetComponent<Renderer>().bounds;
        Vector3 min = Camera.main.WorldToScreenPoint(b.min);
        Vector3 max = Camera.main.WorldToScreenPoint(b.max);
        GetComponent<DropAreaRect>().rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}
