/// <summary>
/// Modes for a Bezier control point: Free, Aligned or Mirrored.
/// </summary>
public enum BezierControlPointMode
{
	Free,
	Aligned,
	Mirrored
}
