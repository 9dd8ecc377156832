/*
 * On entering, calls NextStateEnterSavingState(false) on the stored ParentAutomata and then makes
 * it the automata's current state.
 */
using UnityEngine;

public class RestoreStateAutomata : AutomataState
{
	private ParentAutomata restoreState;
	public RestoreStateAutomata(Automata automata,ParentAutomata state) :base(automata)
	{
		restoreState=state;
	}
	
	protected override void OnEnter()
	{
		restoreState.NextStateEnterSavingState(false);
		automata.setState(restoreState);
	}
}
