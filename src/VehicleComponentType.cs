/// <summary>
/// Vehicle component kinds, with Unkown at zero.
/// </summary>
public enum VehicleComponentType
{
	Unkown,
	FrontBumper,
	RearBumper,
	Door,
	Boot,
	Bonnet
}
