using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A box of items (an air drop's crate) that the player opens with Use; it opens the trading
/// window on itself. Online the server keeps the contents: opening asks for them (SE_BoxContents
/// answers through setContents) and taking or adding goes to the server, which answers with
/// SE_AddItem; what the player adds leaves the inventory at once. Offline the box keeps the items
/// itself.
/// </summary>
public class BoxOfItems : MonoBehaviour, Interactionable, IUITrader
{
	public static List<BoxOfItems> boxes = new List<BoxOfItems>();

	public int netBoxID;
	public bool cameFromAirDrop;

	List<InventorySlot> items = new List<InventorySlot>();

	void Start()
	{
		boxes.Add(this);
		if (System_Interaction.singleton != null)
			System_Interaction.singleton.RegisterInteraction(this);
		// Offline an air drop holds a random gun of the round and ten clips of its ammo, as the
		// free gun comes; online the server's contents arrive through setContents.
		if (cameFromAirDrop && NetGame.state == NetGameState.Offline)
		{
			Weapon gun = WeaponManager.Singleton.getWeaponDefForId(WeaponManager.Singleton.getRandomGunId());
			addSlot(gun.itemType, gun.maxClip);
			addSlot(gun.ammoType, gun.maxClip * 10);
		}
	}

	void addSlot(ItemType t, int count)
	{
		InventorySlot s = new InventorySlot();
		s.type = t;
		s.count = count;
		items.Add(s);
	}

	void OnDestroy()
	{
		boxes.Remove(this);
		if (System_Interaction.singleton != null)
			System_Interaction.singleton.UnregisterInteraction(this);
	}

	public static BoxOfItems findBoxForID(int id)
	{
		for (int i = 0; i < boxes.Count; i++)
		{
			if (boxes[i].netBoxID == id)
				return boxes[i];
		}
		return null;
	}

	public void setContents(List<InventorySlot> contents)
	{
		items = contents;
	}

	public GameObject GetTarget()
	{
		return gameObject;
	}

	public Vector3 GetInteractionablePosition()
	{
		return transform.position;
	}

	public string GetHint()
	{
		return "OPEN " + getTraderName().ToUpper();
	}

	public InteractionIconType GetInteractionIcoType()
	{
		return cameFromAirDrop ? InteractionIconType.Airdrop : InteractionIconType.Chest;
	}

	public bool GetState()
	{
		return true;
	}

	public void OnLocalPlayerInteraction()
	{
		if (NetGame.state != NetGameState.Offline)
			NetGame.Singleton.onBoxOpened(this);
		System_UIItems.singleton.ShowTrading(this);
	}

	public List<InventorySlot> getItems()
	{
		return items;
	}

	public string getTraderName()
	{
		return cameFromAirDrop ? "Air Drop" : "Chest";
	}

	public void onTradeFinished()
	{
	}

	public bool tryTakeItem(InventorySlot slot, ItemType t, int count)
	{
		if (NetGame.state != NetGameState.Offline)
		{
			NetGame.Singleton.onLocalPlayerTryTakeItemFromChest(this, t, count);
			return true;
		}
		if (slot.type != t || slot.count < count)
			return false;
		slot.count -= count;
		if (slot.count == 0)
			items.Remove(slot);
		System_Inventory.singleton.addItem(t, count, false, false);
		return true;
	}

	public bool tryAddItem(InventorySlot slot, ItemType t, int count)
	{
		if (!System_Inventory.singleton.takeFunds(t, count))
			return false;
		System_Inventory.singleton.onInventoryModified();
		if (NetGame.state != NetGameState.Offline)
		{
			NetGame.Singleton.onLocalPlayerTryAddItemToChest(this, t, count);
			return true;
		}
		addSlot(t, count);
		return true;
	}
}
