/*
 * Trader contract: list items, try to add or take counts per slot, name, and finish trading.
 */
using System.Collections.Generic;

public interface IUITrader
{
	List<InventorySlot> getItems();

	bool tryAddItem(InventorySlot slot, ItemType t, int count);

	bool tryTakeItem(InventorySlot slot, ItemType t, int count);

	string getTraderName();

	void onTradeFinished();
}
