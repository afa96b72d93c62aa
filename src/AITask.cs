/// <summary>
/// Tasks an AI can be assigned, with None at zero.
/// </summary>
public enum AITask
{
	None,
	FreeRoam,
	InspectSound,
	InspectEnemyPos,
	ChaseAndAttackEnemy,
	GoToCampSpot,
	HoldPositionForever,
	GoToGoalPoint,
	FollowTheLeader,
	GoToRandomTarget,
	Parachute
}
