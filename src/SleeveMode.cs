/// <summary>
/// Sleeve lengths: None, Short or Long.
/// </summary>
public enum SleeveMode
{
	None,
	Short,
	Long
}
