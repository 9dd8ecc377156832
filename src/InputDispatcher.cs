using System.Linq;
using TouchGesture;
using UnityEngine;

/// <summary>
/// Each frame reads the first touch (or the mouse), finds the enabled InputObject under it and
/// hands it the gesture: every frame of the press as a drag to its IDragGesture behaviours, and on
/// release without moving away a tap to its ITouchGesture behaviours.
/// </summary>
public class InputDispatcher : MonoBehaviour
{
    /// <summary>
    /// How far, in pixels, a finger may move and still tap.
    /// </summary>
    public float tapDistance = 20;

    protected static int dispatchedFrame = -1;

    protected InputObject target;
    protected Vector2 startPos;
    protected bool pressed;
    protected bool moved;

    protected static bool pointer(out Vector2 position)
    {
        if (Input.touchCount > 0)
        {
            var t = Input.GetTouch(0);
            position = t.position;
            return t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
        }
        position = Input.mousePosition;
        return Input.GetMouseButton(0);
    }

    protected static bool usable(InputObject o)
    {
        return o != null && o.isActiveAndEnabled && !o.locked;
    }

    protected static bool inRect(Component o, Vector2 position)
    {
        var area = o.GetComponent<DropAreaRect>();
        if (area != null && area.rect.Contains(position))
        {
            return true;
        }
        var gui = o.GetComponent<GUITexture>();
        return gui != null && gui.enabled && gui.GetScreenRect(null).Contains(position);
    }

    /// <summary>
    /// The usable T at a screen point: screen rects first, the nearest; then the first collider
    /// the main camera's ray hits.
    /// </summary>
    public static T find<T>(Vector2 position, System.Func<T, bool> usable) where T : Behaviour
    {
        var onScreen = FindObjectsOfType<T>().Where(o => usable(o) && inRect(o, position))
            .OrderByDescending(o => o.transform.position.z).FirstOrDefault();
        if (onScreen != null)
        {
            return onScreen;
        }
        var camera = Camera.main;
        RaycastHit hit;
        if (camera != null && Physics.Raycast(camera.ScreenPointToRay(position), out hit))
        {
            var o = hit.collider.GetComponentInParent<T>();
            if (o != null && usable(o))
            {
                return o;
            }
        }
        return null;
    }

    protected void Update()
    {
        if (dispatchedFrame == Time.frameCount)
        {
            return;
        }
        dispatchedFrame = Time.frameCount;
        Vector2 position;
        bool down = pointer(out position);
        if (!pressed && down)
        {
            pressed = true;
            moved = false;
            startPos = position;
            target = find<InputObject>(position, usable);
            setCurrent(target);
            drag(true, false, position);
        }
        else if (pressed && down)
        {
            moved |= (position - startPos).magnitude > tapDistance;
            drag(false, false, position);
        }
        else if (pressed)
        {
            pressed = false;
            drag(false, true, position);
            if (!moved && (position - startPos).magnitude <= tapDistance && usable(target))
            {
                foreach (var t in target.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled).OfType<ITouchGesture>().ToArray())
                {
                    t.act();
                }
            }
            setCurrent(null);
            target = null;
        }
    }

    protected void setCurrent(InputObject o)
    {
        var scene = MySceneManager.getCurrent();
        var stack = scene != null ? scene.inputStack : null;
        if (stack != null)
        {
            stack.CurrentInputSpecialization = o != null ? o.GetComponentInChildren<InputSpecialization>() : null;
        }
    }

    protected void drag(bool start, bool stop, Vector2 position)
    {
        if (!usable(target))
        {
            return;
        }
        var gesture = target.GetComponent<DragGesture>();
        if (gesture != null && !gesture.enabled)
        {
            return;
        }
        var info = new DragGesture.DragInfo { start = start, ping = !start && !stop, stop = stop, startPos = startPos, endPos = position };
        foreach (var d in target.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled).OfType<DragGesture.IDragGesture>().ToArray())
        {
            d.drag(info);
        }
    }
}
