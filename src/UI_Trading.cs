using System.Collections.Generic;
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
	List<GameObject> rows = new List<GameObject>();

	void Awake()
	{
		System_UIItems.singleton.ui_trade = this;
		Hide();
	}

	public void Show(IUITrader t)
	{
		trader = t;
		txt_traderName.text = t.getTraderName();
		Show();
		Refresh();
	}

	public override void Hide()
	{
		base.Hide();
		if (trader != null)
		{
			IUITrader t = trader;
			trader = null;
			t.onTradeFinished();
		}
	}

	void Refresh()
	{
		// Detached before Destroy, which finishes at the end of the frame.
		foreach (GameObject row in rows)
		{
			row.transform.SetParent(null);
			Destroy(row);
		}
		rows.Clear();

		foreach (InventorySlot slot in trader.getItems())
			AddRow(slot, UI_ItemBoxType.TradingTrader, contentTrader);
		foreach (InventorySlot slot in System_Inventory.singleton.slots)
			AddRow(slot, UI_ItemBoxType.TradingClient, contentClient);
	}

	void AddRow(InventorySlot slot, UI_ItemBoxType type, Transform content)
	{
		UI_ItemBox box = Instantiate(prefab_itemBox).GetComponent<UI_ItemBox>();
		box.gameObject.SetActive(true);
		box.transform.SetParent(content);
		box.itemType = slot.type;
		box.type = type;
		box.UpdateData();
		box.GetComponent<Button>().onClick.AddListener(delegate { Trade(slot, type); });
		rows.Add(box.gameObject);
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
