/// <summary>
/// Purifier cycle states: Empty, Purifying, then Ready.
/// </summary>
public enum WaterPurifierState
{
	Empty,
	Purifying,
	Ready
}
