/// <summary>
/// Team codes: TEAM_Deathmatch at zero, then four named teams.
/// </summary>
internal enum ETeamCode
{
	TEAM_Deathmatch,
	TEAM_Reds,
	TEAM_Blues,
	TEAM_Survivors,
	TEAM_Zombies
}
