/// <summary>
/// Vehicle component condition, with Unkown at zero.
/// </summary>
public enum VehicleComponentState
{
	Unkown,
	Ok,
	Dam
}
