/*
 * Hides a GameObject's subtree while this component is enabled by switching off its renderers,
 * audio sources, DropArea components and colliders, then switches them back on when it is
 * disabled. OnEnable records exactly the components it turned off, and OnDisable restores only
 * those and empties the lists. Components that were already off are never recorded, so they stay
 * off afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HideBaby : MonoBehaviour
{
    List<Renderer> renderers = new List<Renderer>();
    List<AudioSource> audios = new List<AudioSource>();
    List<DropArea> dropAreas = new List<DropArea>();
    List<Collider> colliders = new List<Collider>();
    /// <summary>
    /// GetComponentsInChildren also returns components on this GameObject itself. By default it
    /// skips inactive children, so their components are neither hidden nor restored.
    /// </summary>
    private void OnEnable()
    {
        // Only enabled components are taken. This keeps a component that was already off from
        // being switched on by OnDisable.
        foreach(var renderer in GetComponentsInChildren<Renderer>().Where(c=>c.enabled))
        {
            renderers.Add(renderer);
            renderer.enabled = false;
        }
        foreach(var audio in GetComponentsInChildren<AudioSource>().Where(c=>c.enabled))
        {
            audios.Add(audio);
            audio.enabled = false;
        }
        foreach (var area in GetComponentsInChildren<DropArea>().Where(c => c.enabled))
        {
            dropAreas.Add(area);
            area.enabled = false;
        }

        foreach (var collider in GetComponentsInChildren<Collider>().Where(c => c.enabled))
        {
            colliders.Add(collider);
            collider.enabled = false;
        }
    }
    /// <summary>
    /// The lists are cleared after restoring. Without that, a second enable/disable cycle would
    /// hold duplicates and stale entries.
    /// </summary>
    private void OnDisable()
    {
        foreach (var renderer in renderers)
        {
            renderer.enabled = true;
        }
        renderers.Clear();
        foreach (var audio in audios)
        {
            audio.enabled = true;
        }
        audios.Clear();
        foreach (var area in dropAreas)
        {
            area.enabled = true;
        }
        dropAreas.Clear();
        foreach (var collider in colliders)
        {
            collider.enabled = true;
        }
        colliders.Clear();
    }
}
