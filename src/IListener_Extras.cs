/// <summary>
/// Callback asked on an extra purchase, returning a BuyableExtrasBuyResult.
/// </summary>
public interface IListener_Extras
{
	BuyableExtrasBuyResult OnExtraBought(BuyableExtras extra);
}
