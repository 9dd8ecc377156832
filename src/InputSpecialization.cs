using UnityEngine;

/// <summary>
/// An input element of an InputObject; a locked one takes no touches.
/// </summary>
public class InputSpecialization : MonoBehaviour
{
    public bool locked;
}
