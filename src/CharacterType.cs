/// <summary>
/// Character kinds, with Default at zero.
/// </summary>
public enum CharacterType
{
	Default,
	Knubles,
	Queen,
	Blocky
}
