/// <summary>
/// Two character detail levels, Low at zero and High.
/// </summary>
internal enum CharDetailLevel
{
	Low,
	High
}
