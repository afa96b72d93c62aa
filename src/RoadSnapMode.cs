/// <summary>
/// Road snapping: either all points or only the center point.
/// </summary>
public enum RoadSnapMode
{
	SnapAllPoints,
	SnapCenterPoint
}
