using UnityEngine;

/// <summary>
/// Where a screen button of the store goes: setup puts the button over this object, as the main
/// camera sees it.
/// </summary>
public class ButtonPositioningReference : MonoBehaviour
{
    public MyButton button;

    public void setup()
    {
        Vector3 p = Camera.main.WorldToScreenPoint(transform.position);
        p.z = button.position.z;
        button.position = p;
    }
}
