using UnityEngine;

/// <summary>
/// Hands the touches to the scene's inputs while it is enabled.
/// </summary>
public class InputDispatcher : MonoBehaviour
{
}
