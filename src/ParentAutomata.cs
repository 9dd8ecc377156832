/// <summary>
/// A state that runs sub-states on its own inner automata. Entering it starts the inner automata at its
/// first state, saving that as its state; after NextStateEnterSavingState(false) the next entry saves nothing
/// and the inner automata goes on from the state it was left in.
/// </summary>
public class ParentAutomata : AutomataState
{
	protected Automata inner;
	protected AutomataState firstState;
	private bool savingState=true;
	public ParentAutomata(Automata automata,Automata inner,AutomataState firstState) :base(automata)
	{
		this.inner=inner;
		this.firstState=firstState;
	}
	
	public void NextStateEnterSavingState(bool saving)
	{
		savingState=saving;
	}
	
	protected override void OnEnter()
	{
		// Only the next entry is affected: the one after saves again.
		if(savingState)
			inner.setState(firstState);
		savingState=true;
	}
}
