using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The inventory window; it registers on System_UIItems and starts hidden. It lists the player's
/// slots as item boxes (Equipment for the equipped slots, Inventory for the backpack); a box's
/// click drops that slot.
/// </summary>
public class UI_Inventory : UI_ItemsPanelBase
{
	public GameObject prefab_itemBox;
	public Transform contentTransform;

	List<GameObject> rows = new List<GameObject>();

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
		// Detached before Destroy, which finishes at the end of the frame.
		foreach (GameObject row in rows)
		{
			row.transform.SetParent(null);
			Destroy(row);
		}
		rows.Clear();

		foreach (InventorySlot slot in System_Inventory.singleton.slots)
		{
			InventorySlot s = slot;
			UI_ItemBox box = Instantiate(prefab_itemBox).GetComponent<UI_ItemBox>();
			box.gameObject.SetActive(true);
			box.transform.SetParent(contentTransform);
			box.itemType = s.type;
			box.type = s.slotType == SlotType.Backpack ? UI_ItemBoxType.Inventory : UI_ItemBoxType.Equipment;
			box.UpdateData();
			box.GetComponent<Button>().onClick.AddListener(delegate { Drop(s); });
			rows.Add(box.gameObject);
		}
	}

	void Drop(InventorySlot slot)
	{
		System_Inventory.singleton.dropInventorySlot(slot);
		Refresh();
	}
}
