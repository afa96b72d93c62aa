/// <summary>
/// Statistic codes by position, with TestStatCode at zero before the real statistics.
/// </summary>
public enum StatCode
{
	TestStatCode,
	Kills,
	Deaths,
	TotalDamageTaken,
	TotalDamageInflicted,
	BurnedEnemies,
	ExplodedEnemies,
	ZombifiedTimes,
	InfectedOtherTimes,
	KilledWithFists,
	EnemiesRanOverWithTank,
	TankRepairsDone,
	QueensSummoned
}
