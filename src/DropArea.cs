using UnityEngine;

/// <summary>
/// A place in the scene that takes the objects dragged onto it; it is switched off with the
/// others while the baby is hidden.
/// </summary>
public class DropArea : MonoBehaviour
{
}
