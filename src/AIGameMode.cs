/// <summary>
/// Lists the AI game modes by position. MaxGameModes comes after the last real mode, so its value,
/// 32, equals the number of members before it. Inserting a member anywhere renumbers every later
/// one.
/// </summary>
public enum AIGameMode
{
	Deathmatch,
	AllVsPlayer,
	TeamDeathMatch,
	Zombie1vsAll,
	ZombieTDM,
	DefendBeach,
	MazeGame,
	DropOutGame,
	TankAttack,
	Arena,
	ParachutesAttack,
	SnipersAllVsPlayer,
	BaseBuilding,
	SinglePlayerModeStub1,
	SinglePlayerModeStub2,
	SinglePlayerModeStub3,
	SinglePlayerModeStub4,
	SinglePlayerModeStub5,
	SinglePlayerModeStub6,
	SinglePlayerModeStub7,
	SinglePlayerModeStub8,
	SinglePlayerModeStub9,
	SinglePlayerModeStu10,
	SinglePlayerModeStub11,
	SinglePlayerModeStub12,
	SinglePlayerModeStub13,
	SinglePlayerModeStub14,
	SinglePlayerModeStub15,
	SinglePlayerModeStub16,
	SinglePlayerModeStub17,
	MultiEndlessDeathMatch,
	MultiEndlessTeamDeathMatch,
	MaxGameModes
}
