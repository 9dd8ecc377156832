using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A slide-open bar of buttons. A vertical drag on its area opens (down) or closes (up) it, and
/// the release snaps to the nearer end and tells the receiver with "barExpansion". Left alone
/// while auto-retracting, it closes after retractTime.
/// </summary>
public class BarDragInfo : MonoBehaviour, DragGesture.IDragGesture
{
    /// <summary>
    /// The bar's screen rect, in pixels.
    /// </summary>
    public Rect area;
    /// <summary>
    /// 0 closed, 1 open.
    /// </summary>
    public float expansion = 1;
    public float speed = 4;
    public float retractTime = 5;
    /// <summary>
    /// Buttons of the bar that take no input now.
    /// </summary>
    public List<GameObject> disabledButtons = new List<GameObject>();
    public GameObject activeButton;
    /// <summary>
    /// Gets "barExpansion" when the bar ends open or closed.
    /// </summary>
    [HideInInspector]
    public MonoBehaviour receiver;

    protected float startExpansion;
    protected float retractAt = -1;
    protected bool autoRetracting;

    public void setActiveButton(GameObject button)
    {
        activeButton = button;
        setupActives(true);
    }

    /// <summary>
    /// Inputs of the bar's buttons: with active, those not disabled, and only the active button
    /// while one is; without, none.
    /// </summary>
    public void setupActives(bool active)
    {
        foreach (var b in GetComponentsInChildren<ButtonInput>(true))
        {
            var input = b.GetComponent<InputObject>();
            if (input != null && !input.skipAutoEnabling)
            {
                input.enabled = active && !disabledButtons.Contains(b.gameObject) && (activeButton == null || activeButton == b.gameObject);
            }
        }
    }

    protected void ButtonClicked(GameObject button)
    {
        setActiveButton(button);
    }

    public void instantExpansion(bool expand = false)
    {
        StopCoroutine("animate");
        expansion = expand ? 1 : 0;
        ended();
    }

    public void startAutoRetract()
    {
        autoRetracting = true;
        autoRetract();
    }

    public void stopAutoRetract()
    {
        retractAt = -1;
    }

    /// <summary>
    /// Starts the wait before closing again.
    /// </summary>
    public void autoRetract()
    {
        if (autoRetracting)
        {
            retractAt = Time.time + retractTime;
        }
    }

    protected void Update()
    {
        if (retractAt >= 0 && Time.time >= retractAt)
        {
            retractAt = -1;
            StartCoroutine("animate", false);
        }
    }

    void DragGesture.IDragGesture.drag(DragGesture.DragInfo info)
    {
        if (info.start)
        {
            StopCoroutine("animate");
            stopAutoRetract();
            startExpansion = expansion;
        }
        if (area.height > 0)
        {
            expansion = Mathf.Clamp01(startExpansion + (info.startPos.y - info.endPos.y) / area.height);
        }
        if (info.stop)
        {
            StartCoroutine("animate", expansion > 0.5f);
            autoRetract();
        }
    }

    protected System.Collections.IEnumerator animate(bool expand)
    {
        while (expand ? expansion < 1 : expansion > 0)
        {
            expansion = Mathf.Clamp01(expansion + (expand ? 1 : -1) * speed * Time.deltaTime);
            yield return null;
        }
        ended();
    }

    protected void ended()
    {
        if (receiver != null)
        {
            receiver.SendMessage("barExpansion", expansion >= 1, SendMessageOptions.DontRequireReceiver);
        }
    }
}
