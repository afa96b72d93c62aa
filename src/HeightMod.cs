/// <summary>
/// Ways a height modification is applied, by member name.
/// </summary>
public enum HeightMod
{
	ForceMaxHeight,
	SnapToCenterH,
	MoveToCenterH_FallofLinear,
	MoveToCenterH_FallofQuadric,
	MoveToAVGH_FallofLinear
}
