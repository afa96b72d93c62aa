/// <summary>
/// Target game identifiers: SBR or TABG.
/// </summary>
public enum TargetGame
{
	SBR,
	TABG
}
