using UnityEngine;

/// <summary>
/// Runs the scene's sequences of steps; tutorial is set while the tutorial runs.
/// </summary>
public class Sequence : MonoBehaviour
{
    public bool tutorial;
}
