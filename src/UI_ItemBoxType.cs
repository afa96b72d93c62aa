/// <summary>
/// Item box kinds for UI, with Default at zero.
/// </summary>
public enum UI_ItemBoxType
{
	Default,
	Inventory,
	Equipment,
	Craftables,
	CraftingIngredients,
	TradingClient,
	TradingTrader
}
