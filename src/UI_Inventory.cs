using UnityEngine;

/// <summary>
/// The inventory window; it registers on System_UIItems and starts hidden. It lists the player's
/// slots as item boxes (Equipment for the equipped slots, Inventory for the backpack); a box's
/// click drops that slot.
/// </summary>
public class UI_Inventory : UI_ItemsPanelBase
{
	public GameObject prefab_itemBox;
	public Transform contentTransform;

	void Awake()
	{
		System_UIItems.singleton.ui_inventory = this;
		Hide();
	}

	public override void Show()
	{
		base.Show();
		Refresh();
	}

	void Refresh()
	{
		ClearRows();
		foreach (InventorySlot slot in System_Inventory.singleton.slots)
			AddRow(prefab_itemBox, contentTransform, slot.type, slot.slotType == SlotType.Backpack ? UI_ItemBoxType.Inventory : UI_ItemBoxType.Equipment, delegate { Drop(slot); });
	}

	void Drop(InventorySlot slot)
	{
		System_Inventory.singleton.dropInventorySlot(slot);
		Refresh();
	}
}
