using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The trading window: shows whom the player trades with, the trader's slots and the player's as
/// item boxes, and tells the trader when it closes. A trader's box takes its slot from the trader
/// (IUITrader.tryTakeItem), a player's box gives its slot (tryAddItem); both lists refresh after.
/// </summary>
public class UI_Trading : UI_ItemsPanelBase
{
	public Text txt_traderName;
	public GameObject prefab_itemBox;
	public Transform contentTrader;
	public Transform contentClient;

	IUITrader trader;

	void Awake()
	{
		System_UIItems.singleton.ui_trade = this;
		Hide();
	}

	public void Show(IUITrader newTrader)
	{
		trader = newTrader;
		txt_traderName.text = newTrader.getTraderName();
		Show();
		Refresh();
	}

	public override void Hide()
	{
		base.Hide();
		if (trader != null)
		{
			IUITrader finishedTrader = trader;
			trader = null;
			finishedTrader.onTradeFinished();
		}
	}

	void Refresh()
	{
		ClearRows();
		foreach (InventorySlot slot in trader.getItems())
			AddRow(prefab_itemBox, contentTrader, slot.type, UI_ItemBoxType.TradingTrader, delegate { Trade(slot, UI_ItemBoxType.TradingTrader); });
		foreach (InventorySlot slot in System_Inventory.singleton.slots)
			AddRow(prefab_itemBox, contentClient, slot.type, UI_ItemBoxType.TradingClient, delegate { Trade(slot, UI_ItemBoxType.TradingClient); });
	}

	void Trade(InventorySlot slot, UI_ItemBoxType type)
	{
		if (type == UI_ItemBoxType.TradingTrader)
			trader.tryTakeItem(slot, slot.type, slot.count);
		else
			trader.tryAddItem(slot, slot.type, slot.count);
		Refresh();
	}
}
