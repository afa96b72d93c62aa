/// <summary>
/// Three-way answer to a purchase: Ignore, Allow or Disallow.
/// </summary>
public enum BuyableExtrasBuyResult
{
	Ignore,
	Allow,
	Disallow
}
