public delegate void StateMachineAction();

/// <summary>
/// One action per (event, state) pair; an event in a state without an action does nothing.
/// </summary>
public class StateMachine
{
	public int state;

	private StateMachineAction[,] _actions;

	public StateMachine(int nrOfStates, int nrOfEvents)
	{
		_actions = new StateMachineAction[nrOfEvents, nrOfStates];
	}

	public void AddEventHandler(int eventId, int stateId, StateMachineAction action)
	{
		_actions[eventId, stateId] = action;
	}

	public void HandleEvent(int eventId)
	{
		StateMachineAction action = _actions[eventId, state];
		if (action != null)
		{
			action();
		}
	}
}
