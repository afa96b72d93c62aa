/// <summary>
/// Respawn bits for spectator and the two team choices, combinable with OR.
/// </summary>
internal enum RespawnFlags
{
	RESPAWNFLAG_SPECTATOR = 0x1,
	RESPAWNFLAG_TEAM_REDS = 0x2,
	RESPAWNFLAG_TEAM_BLUES = 0x4
}
