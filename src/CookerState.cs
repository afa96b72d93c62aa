/// <summary>
/// Cooker cycle: Empty, Cooking, then Ready.
/// </summary>
public enum CookerState
{
	Empty,
	Cooking,
	Ready
}
