/// <summary>
/// Input action phases: OnUp, Hold or OnDown.
/// </summary>
public enum TypeActionInput
{
	OnUp,
	Hold,
	OnDown
}
