/// <summary>
/// Torso animation states by position. MaxCharacterTorsoStates (14) equals the number of members
/// before it.
/// </summary>
public enum CharacterTorsoState
{
	Unarmed,
	RifleIdle,
	RifleAim,
	RifleReload,
	RifleRaiseFromShoulderToLowerHold,
	RiflePutBackToShoulderFromLower,
	PistolIdle,
	PistolAim,
	PistolReload,
	Throw,
	MeleePunch,
	MeleePunchMirrored,
	UnarmedRunForward,
	ScaryWalk,
	MaxCharacterTorsoStates
}
