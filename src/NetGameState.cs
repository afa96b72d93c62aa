/// <summary>
/// Network game states, from Offline through Connecting and Spawning to Playing.
/// </summary>
public enum NetGameState
{
	Offline,
	Connecting,
	Spawning,
	Playing
}
