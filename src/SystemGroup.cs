/// <summary>
/// System groups: Default, Engine or Game.
/// </summary>
public enum SystemGroup
{
	Default,
	Engine,
	Game
}
