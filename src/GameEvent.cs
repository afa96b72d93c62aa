/// <summary>
/// Pairs an event name with an array of object arguments.
/// </summary>
public struct GameEvent
{
	public string eventName;

	public object[] args;
}
