/// <summary>
/// Server phases, from SS_Unused through warmup, game and ending.
/// </summary>
public enum ServerState
{
	SS_Unused,
	SS_Warmup,
	SS_Game,
	SS_Ending,
	SS_ServerClosedAfterGame
}
