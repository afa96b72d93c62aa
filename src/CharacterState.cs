/// <summary>
/// Full-body character states by position. CustomAnimStart at 13 precedes CustomAnim1 to
/// CustomAnim9, and MaxCharacterStates (23) equals the member count before it.
/// </summary>
public enum CharacterState
{
	UnarmedIdle,
	UnarmedCrouchIdle,
	UnarmedRunForward,
	UnarmedCrouchForward,
	PistolStrafeRight,
	PistolStrafeLeft,
	InAir,
	SprintForward,
	CrouchStrafeLeft,
	CrouchStrafeRight,
	SittingIdle,
	Burning,
	Swimming,
	CustomAnimStart,
	CustomAnim1,
	CustomAnim2,
	CustomAnim3,
	CustomAnim4,
	CustomAnim5,
	CustomAnim6,
	CustomAnim7,
	CustomAnim8,
	CustomAnim9,
	MaxCharacterStates
}
