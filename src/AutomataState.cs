/// <summary>
/// A state of an Automata. The automata calls OnEnter when the state becomes its current one.
/// </summary>
public abstract class AutomataState
{
	protected Automata automata;
	public AutomataState(Automata automata)
	{
		this.automata=automata;
	}
	
	protected virtual void OnEnter()
	{
	}
	
	internal void Enter()
	{
		OnEnter();
	}
}
