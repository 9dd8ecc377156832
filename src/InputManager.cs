/*
 * Keeps a stack of input profiles found on its own GameObject, activating each profile as it is
 * pushed and restoring the one beneath when the top is popped. Start must run before any push,
 * because it builds both the stack and the profile map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class InputManager: MonoBehaviour{
	public InputDispatcher dispatcher;
	protected Stack<InputManager.Type> stack;
	protected Dictionary<InputManager.Type, InputProfile> profiles;

	protected void Start(){
		stack = new Stack<InputManager.Type> ();
		profiles = new Dictionary<InputManager.Type, InputProfile> ();

		var elements = GetComponents<InputProfile> ();
		// A second profile with the same profileType replaces the first in the map.
		foreach (var elem in elements)
			profiles[elem.profileType] = elem;
	}

	public bool disabled{
		get{ return dispatcher.enabled; }
		set{ dispatcher.enabled = value; }
	}

	/// <summary>
	/// Activates the new profile without deactivating the one already on top; an unregistered type
	/// throws KeyNotFoundException before anything is pushed.
	/// </summary>
	public void addToStack(InputManager.Type profile){
		profiles [profile].activate ();
		stack.Push (profile);
	}

	/// <summary>
	/// On an empty stack this does nothing; otherwise it deactivates the top and reactivates the
	/// profile now exposed, passing fast as true.
	/// </summary>
	public void removeLast(){
		if (stack.Count == 0)
			return;

		profiles [stack.Pop ()].deactivate ();
		if (stack.Count != 0)
			profiles [stack.Peek ()].activate (true);
	}

	public static InputManager getInput(){
		// Resolves through the current scene's manager rather than any stored reference.
		return MySceneManager.getCurrent ().input;
	}
}
