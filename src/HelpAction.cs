/*
 * Runs help elements grouped by priority, one at a time: executed is false while one runs, and
 * terminated sets it back. Awake buckets elements by priority and sorts the keys from highest to
 * lowest. ShowElement and startHelpElement check the flags and the game data's tutorial mode. They
 * then set the GUIInfo drLive flag, hide the disableDuringHelp objects and run an element.
 * terminated reverses these steps and resets the attached button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HelpAction : MonoBehaviour {
	public HelpElement[] elements;
	protected Dictionary<int, List<HelpElement>> prioritizedElements;
	protected int[] orderedKeys;
	public bool executed = true;

	public string gameDataString = "game";
	protected GameData gameData;

	protected GUIInfo guiInfo;
	public GameObject[] disableDuringHelp;

	protected GUIInfo getInfo() {
		SwapScene scene = SwapScene.GetScene();
		if (scene == null)
			return null;
		return scene.GetComponentInChildren<GUIInfo>();
	}

	public bool actived = true;

	protected System.Random r = new System.Random();

	protected void Awake() {
		this.prioritizedElements = new Dictionary<int, List<HelpElement>>();
		foreach (HelpElement element in this.elements) {
			if (!this.prioritizedElements.ContainsKey(element.priority)) {
				this.prioritizedElements[element.priority] = new List<HelpElement>();
			}
			this.prioritizedElements[element.priority].Add(element);
		}
		this.orderedKeys = this.prioritizedElements.Keys.ToArray();
		// Sorted descending, so ShowElement tries the largest priority values first.
		Array.Sort(this.orderedKeys, new ReverseComparer<int>());
		this.gameData = SwapScene.GetScene(this.transform).data[this.gameDataString].data as GameData;
	}

	protected void ButtonClicked() {
		this.ShowElement(null);
	}

	public void ShowElement(HelpElement element) {
		// actived gates only ShowElement; startHelpElement skips this check.
		if (!this.actived) {
			return;
		}
		if (!this.executed) {
			return;
		}
		if (this.gameData.withTutorial) {
			return;
		}

		if (this.guiInfo == null)
			this.guiInfo = this.getInfo();
		this.guiInfo.drLive = true;
		this.guiInfo.change();
		foreach (GameObject o in this.disableDuringHelp)
			o.SetActive(false);

		// With no element given, the highest priority having any usable element wins, and a random
		// one of those runs; if none qualifies the help ends at once.
		if (element == null) {
			foreach (int key in this.orderedKeys) {
				List<HelpElement> toRandom = new List<HelpElement>();
				foreach (HelpElement candidate in this.prioritizedElements[key]) {
					if (candidate.actived && candidate.enabled && candidate.gameObject.activeSelf) {
						toRandom.Add(candidate);
					}
				}

				if (toRandom.Count == 0)
					continue;
				this.executed = false;
				// Next(Count) yields an index from 0 to Count-1, so each candidate in the bucket
				// is equally likely.
				toRandom[this.r.Next(toRandom.Count)].execute(this);
				break;
			}
			// executed is still true here only if no candidate was run.
			if (this.executed)
				this.terminated();
		} else {
			this.executed = false;
			element.execute(this);
		}


	}

	public void startHelpElement(HelpElement element) {
		if (!this.executed) {
			return;
		}
		if (this.gameData.withTutorial) {
			return;
		}

		if (this.guiInfo == null)
			this.guiInfo = this.getInfo();
		this.guiInfo.drLive = true;
		this.guiInfo.change();
		foreach (GameObject o in this.disableDuringHelp)
			o.SetActive(false);

		this.executed = false;
		element.execute(this);
	}

	/// <summary>
	/// Restores what the show methods changed; it needs guiInfo already fetched by an earlier show
	/// call, and MyButton and ButtonInput on this GameObject.
	/// </summary>
	public void terminated() {
		this.executed = true;

		this.guiInfo.drLive = false;
		this.guiInfo.change();
		foreach (GameObject o in this.disableDuringHelp)
			o.SetActive(true);

		this.GetComponent<MyButton>().pressIcon(false);
		this.GetComponent<ButtonInput>().clicked = false;
	}
}

/// <summary>
/// Base for one help entry: subclasses decide through actived whether it may be chosen, and execute
/// runs its sequence actions with back navigation enabled.
/// </summary>
public abstract class HelpElement : MonoBehaviour {
	public Sequence sequence;
	public SequenceAction[] actions;
	public abstract bool actived { get; }
	// higher priority is considered first
	public int priority; 

	protected void Start() {
		
	}

	public void execute(HelpAction helpAction) {
		// An empty actions array is filled once from this GameObject's SequenceAction components,
		// sorted by order.
		if (this.actions.Length == 0)
			this.actions = this.GetComponents<SequenceAction>().OrderBy((SequenceAction sa) => sa.order).ToArray();
		this.sequence.withBack = true;
		this.sequence.executeActions(this.actions, helpAction);
	}
}
