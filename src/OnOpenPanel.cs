/*
 * Turns the OnPanelOpening and OnPanelClosing messages into the onOpenPanel and onClosePanel
 * events.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnOpenPanel : MonoBehaviour {
	public UnityEvent onOpenPanel;
	public UnityEvent onClosePanel;
	
	private void OnPanelOpening() {
		onOpenPanel.Invoke();
	}
	
	private void OnPanelClosing() {
		onClosePanel.Invoke();
	}
}
