/// <summary>
/// AI team identifiers, with None at zero before the four teams.
/// </summary>
public enum AITeam
{
	None,
	Blues,
	Reds,
	Zombies,
	Survivors
}
