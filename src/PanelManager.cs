/*
 * Drives a set of UI panels. Opening a panel closes the one already open, sets a "PanelShown" bool
 * on this object's Animator and on the panel's Animator, and fires onOpening or onClosing.
 * Messages broadcast into a panel let nested PanelManagers show their first stacked panel or close
 * their own open panel. Next and Previous walk stackedPanels by index and skip inactive ones.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class PanelManager : MonoBehaviour
{
    public CanvasGroup basicGroup;
    public CanvasGroup[] stackedPanels;

    public UnityEvent onOpening;
    public UnityEvent onClosing;

    Animator animator;

    CanvasGroup currentPanel;
    Animator currentAnimator;

    int index;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Received by broadcast from a parent PanelManager; always restarts navigation at the first
    /// stacked panel, if there are any.
    /// </summary>
    void OnPanelOpening()
    {
        if (stackedPanels.Length > 0) Open(stackedPanels[0]);
        index = 0;
    }

    void OnPanelClosing()
    {
        if (currentPanel) Close();
    }

    /// <summary>
    /// Steps back one index. From index 0 it closes the nearest PanelManager above this object's
    /// parent and leaves index at -1. Inactive panels are skipped by recursing.
    /// </summary>
    public void Previous()
    {
        if ((index -= 1) < 0)
        {
            transform.parent.GetComponentInParent<PanelManager>().Close();
            return;
        }
        else if (stackedPanels[index].gameObject.activeInHierarchy) Open(stackedPanels[index]);
        else Previous();
    }

    /// <summary>
    /// Example with three panels, index 0 and panel 1 inactive: index becomes 1, panel 1 is
    /// skipped, and the recursive call opens panel 2. Past the end nothing opens and index stays at
    /// Length.
    /// </summary>
    public void Next()
    {
        if ((index += 1) >= stackedPanels.Length) return;
        if (stackedPanels[index].gameObject.activeInHierarchy) Open(stackedPanels[index]);
        else Next();
    }

    public void Open(CanvasGroup panel)
    {
        // The basic group is locked only when there are no stacked panels, and Close unlocks it
        // under the same condition.
        if (basicGroup && stackedPanels.Length == 0)
        {
            basicGroup.interactable = false;
            basicGroup.blocksRaycasts = false;
        }

        // Nested managers inside the new panel first close anything they still show.
        panel.BroadcastMessage("OnPanelClosing", SendMessageOptions.DontRequireReceiver);
        if (currentPanel != null) Close();

        animator.SetBool("PanelShown", true);

        if (panel != null)
        {
            panel.interactable = true;
            panel.blocksRaycasts = true;

            panel.BroadcastMessage("OnPanelOpening", SendMessageOptions.DontRequireReceiver);
            currentAnimator = panel.GetComponent<Animator>();
            currentAnimator.SetBool("PanelShown", true);

            onOpening.Invoke();
        }
        currentPanel = panel;
    }

    /// <summary>
    /// Expects a current panel to be set; OnPanelClosing checks for one before calling.
    /// </summary>
    public void Close()
    {
        if (basicGroup && stackedPanels.Length == 0)
        {
            basicGroup.interactable = true;
            basicGroup.blocksRaycasts = true;
        }

        currentPanel.BroadcastMessage("OnPanelClosing", SendMessageOptions.DontRequireReceiver);
        animator.SetBool("PanelShown", false);

        if (currentPanel != null)
        {
            currentPanel.interactable = false;
            currentPanel.blocksRaycasts = false;

            currentPanel.BroadcastMessage("OnPanelClosing", SendMessageOptions.DontRequireReceiver);
            currentAnimator.SetBool("PanelShown", false);
            onClosing.Invoke();
        }
        currentPanel = null;
        currentAnimator = null;
    }
}
