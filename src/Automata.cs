/// <summary>
/// A state machine with one current state; setting a state makes it current, then enters it, so a state
/// may move the automata on again from its OnEnter.
/// </summary>
public class Automata
{
	protected AutomataState state;
	
	public void setState(AutomataState newState)
	{
		state=newState;
		state.Enter();
	}
}
