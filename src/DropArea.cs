using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A place in the scene that takes the objects dragged onto it: its area actions of the kinds the
/// dragged object may be dropped on act. It is switched off with the others while the baby is
/// hidden.
/// </summary>
public class DropArea : MonoBehaviour
{
    /// <summary>
    /// Lets the area actions of those kinds act; true when one did.
    /// </summary>
    public bool drop(IEnumerable<InputHighlighterButton.DraggingType> properties)
    {
        var actions = GetComponents<AreaActionBase>().Where(a => a.enabled && properties.Contains(a.type)).ToArray();
        foreach (var a in actions)
        {
            a.act();
        }
        return actions.Length > 0;
    }

    /// <summary>
    /// The enabled drop area at a screen point, or null.
    /// </summary>
    public static DropArea at(Vector2 position)
    {
        return InputDispatcher.find<DropArea>(position, a => a.isActiveAndEnabled);
    }
}
