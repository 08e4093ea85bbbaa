/// <summary>
/// Step of a tutorial command: advance to the next one, show its message, wait for its action, hold
/// briefly once done; Finished when no commands are left.
/// </summary>
public enum CommandState
{
	CommandNext,
	CommandShow,
	CommandWait,
	CommandExecuted,
	Finished
}
