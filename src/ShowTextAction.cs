/*
 * Fades in an overlay when selected and fades it out again on goBack. doAction sets the shown
 * objects to alpha 0, toggles the first enable lists and waits one frame. Over time seconds it
 * then raises objects and texts to objectsTransparency and the plane to planeTransparency while
 * lowering hiddenObjects to zero, or does the reverse when going back. setup then writes the exact
 * end values and finishes the enable and disable lists, turning InputObject components on at the
 * end of a forward run; a backward run turns them off at its start.
 */
using UnityEngine;
using TMPro;

public class ShowTextAction : MonoBehaviour
{
    public Renderer plane;
    public Renderer[] objects;
    public TextMeshPro[] textObjects;
    public Renderer[] hiddenObjects;
    public TextMeshPro[] hiddenObjectsMeshPro;
    public MonoBehaviour[] toDisable;
    public MonoBehaviour[] toEnableFirstBehaviours;
    public GameObject[] toEnableFirst;
    public GameObject[] toEnableInit;
    public MonoBehaviour[] toEnableEnd;

    public float planeTransparency = 0.5f;
    public float objectsTransparency = 1f;
    public float time = 1f;

    public void Start()
    {
    }

    public void ActionSelected()
    {
        // A disabled component ignores selection, while goBack has no such check.
        if (!enabled) return;
        // Restarting cancels a fade in progress; the new one starts from its fixed endpoints, not
        // from the current alpha.
        StopAllCoroutines();
        StartCoroutine(doAction());
    }

    protected System.Collections.IEnumerator doAction(bool back = false)
    {
        float iTime = Time.time;
        foreach (Renderer r in objects)
        {
            if (back)
            {
                InputObject io = r.GetComponent<InputObject>();
                // InputObjects flagged skipAutoEnabling are left as they are in both directions.
                if (io && !io.skipAutoEnabling) io.enabled = false;
            }
            else
            {
                Color c = r.material.color;
                c.a = 0;
                r.material.color = c;
            }
        }
        foreach (TextMeshPro r in textObjects)
        {
            if (back)
            {
                InputObject io = r.GetComponent<InputObject>();
                if (io && !io.skipAutoEnabling) io.enabled = false;
            }
            else
            {
                Color c = r.color;
                c.a = 0;
                r.color = c;
            }
        }
        if (!back)
        {
            foreach (GameObject go in toEnableFirst) go.SetActive(true);
            foreach (MonoBehaviour b in toEnableFirstBehaviours) b.enabled = true;
        }
        // Yielding false waits one frame, like null, so the objects enabled above get that frame
        // before toDisable switches off.
        yield return false;
        if (!back)
        {
            foreach (MonoBehaviour b in toDisable) b.enabled = false;
        }
        if (!back)
        {
            foreach (GameObject go in toEnableInit) go.SetActive(true);
        }
        if (back)
        {
            foreach (MonoBehaviour b in toEnableEnd) b.enabled = false;
        }
        float t = 0f;
        while (t < 1f)
        {
            // p runs from 0 to 1 forward and from 1 to 0 back; at p 0.4 with the defaults, objects
            // get alpha 0.4, the plane 0.2 and hidden objects 0.6.
            float p = !back ? t : 1 - t;
            foreach (Renderer r in objects)
            {
                Color c = r.material.color;
                c.a = p * objectsTransparency;
                r.material.color = c;
            }
            foreach (Renderer r in hiddenObjects)
            {
                Color c = r.material.color;
                c.a = 1 - p;
                r.material.color = c;
            }
            foreach (TextMeshPro r in textObjects)
            {
                Color c = r.color;
                c.a = p * objectsTransparency;
                r.color = c;
            }
            foreach (TextMeshPro r in hiddenObjectsMeshPro)
            {
                Color c = r.color;
                c.a = 1 - p;
                r.color = c;
            }
            Color a = plane.material.color;
            a.a = p * planeTransparency;
            plane.material.color = a;
            yield return null;
            // t is updated after the frame, so the final step is never drawn inside the loop and
            // setup applies the exact values; with time 0, t becomes infinite or NaN and the loop
            // stops after one frame.
            t = (Time.time - iTime) / time;
        }
        setup(back);
    }

    protected void setup(bool back)
    {
        foreach (Renderer r in objects)
        {
            Color c = r.material.color;
            c.a = !back ? objectsTransparency : 0;
            r.material.color = c;
        }
        foreach (TextMeshPro r in textObjects)
        {
            Color c = r.color;
            c.a = !back ? objectsTransparency : 0;
            r.color = c;
        }
        foreach (Renderer r in hiddenObjects)
        {
            Color c = r.material.color;
            c.a = !back ? 0 : 1;
            r.material.color = c;
        }
        foreach (TextMeshPro r in hiddenObjectsMeshPro)
        {
            Color c = r.color;
            c.a = !back ? 0 : 1;
            r.color = c;
        }
        Color a = plane.material.color;
        a.a = !back ? planeTransparency : 0f;
        plane.material.color = a;
        // Going back undoes the forward toggles: toDisable on again, and the first and init lists
        // off.
        if (back)
        {
            foreach (MonoBehaviour b in toDisable) b.enabled = true;
        }
        if (back)
        {
            foreach (MonoBehaviour b in toEnableFirstBehaviours) b.enabled = false;
            foreach (GameObject go in toEnableFirst) go.SetActive(false);
        }
        if (back)
        {
            foreach (GameObject go in toEnableInit) go.SetActive(false);
        }
        if (!back)
        {
            foreach (MonoBehaviour b in toEnableEnd) b.enabled = true;
        }
        if (!back)
        {
            foreach (Renderer r in objects)
            {
                InputObject io = r.GetComponent<InputObject>();
                if (io && !io.skipAutoEnabling) io.enabled = true;
            }
        }
        if (!back)
        {
            foreach (TextMeshPro r in textObjects)
            {
                InputObject io = r.GetComponent<InputObject>();
                if (io && !io.skipAutoEnabling) io.enabled = true;
            }
        }
    }

    public void goBack()
    {
        StopAllCoroutines();
        StartCoroutine(doAction(true));
    }
}
