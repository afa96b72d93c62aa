/// <summary>
/// Buildable piece kinds, with Bad at zero before the real kinds.
/// </summary>
public enum BuildableType
{
	Bad,
	Floor,
	Stairs,
	Wall,
	Floor_Catcher,
	WallBalustrade,
	WallWithWindow,
	Door,
	Pillar,
	PillarHorizontal,
	Ladder
}
