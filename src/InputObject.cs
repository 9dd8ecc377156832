using UnityEngine;

/// <summary>
/// Marks an object that takes touches; disabled, it takes none.
/// </summary>
public class InputObject : MonoBehaviour
{
}
