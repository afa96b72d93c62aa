/// <summary>
/// Trade directions: Both, Left or Right.
/// </summary>
public enum TradeMode
{
	Both,
	Left,
	Right
}
