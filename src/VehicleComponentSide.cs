/// <summary>
/// Vehicle component side, with Unkown at zero.
/// </summary>
public enum VehicleComponentSide
{
	Unkown,
	Left,
	Right
}
