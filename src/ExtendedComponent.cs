using UnityEngine;

/// <summary>
/// Extensions of the components.
/// </summary>
public static class ExtendedComponent
{
    /// <summary>
    /// The RectTransform of the component's object; null when its transform is not one.
    /// </summary>
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
