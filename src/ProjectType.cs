/// <summary>
/// Project variants, with SurvivalBattleRoyale at zero.
/// </summary>
public enum ProjectType
{
	SurvivalBattleRoyale,
	UgandanKnucklesBattleRoyale,
	BlockyBattleRoyale,
	TABSBattleRoyale
}
