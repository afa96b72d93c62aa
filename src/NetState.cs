/// <summary>
/// Network connection states, including ConnectionFailed.
/// </summary>
public enum NetState
{
	Offline,
	Connecting,
	Ready,
	ConnectionFailed
}
