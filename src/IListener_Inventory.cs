/// <summary>
/// Callbacks for inventory changes: a general modification, plus a slot being dropped with an
/// amount, deleted, used or equipped.
/// </summary>
public interface IListener_Inventory
{
	void OnInventoryModified();

	void OnInventorySlotDropped(InventorySlot slot, int droppedAmount);

	void OnInventorySlotDeleted(InventorySlot slot);

	void OnInventorySlotUse(InventorySlot slot);

	void OnInventorySlotEquipped(InventorySlot slot);
}
