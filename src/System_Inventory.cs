using System.Collections.Generic;

/// <summary>
/// The local player's inventory. Items go into slots by their ItemClass (System_Items): guns and
/// melee weapons one per slot in Weapon1-3 (the count is the clip), helmets to Head, vests to Chest,
/// throwables and consumables to their slot, the rest and any overflow to Backpack, each stack up to
/// the item's maxStack. Listeners (System_Characters) hear of every change.
/// </summary>
public class System_Inventory : ISystem
{
	public static System_Inventory singleton;
	public static SystemGroup __group = SystemGroup.Game;

	public static EventHandlers<IListener_Inventory> eventHandlers = new EventHandlers<IListener_Inventory>();

	public List<InventorySlot> slots = new List<InventorySlot>();

	public override void Load()
	{
		base.Load();
		singleton = this;
	}

	public override void Unload()
	{
		base.Unload();
		singleton = null;
	}

	static bool isWeapon(ItemClass c)
	{
		return c == ItemClass.Gun || c == ItemClass.MeleeWeapon;
	}

	static ItemClass getItemClass(ItemType t)
	{
		ItemInfo info = System_Items.singleton.GetItemInfo(t);
		if (info == null)
			return ItemClass.Standard;
		return info.itemClass;
	}

	/// <summary>
	/// The equipment slot an item of class c goes to while it is free; Backpack otherwise.
	/// </summary>
	SlotType getFreeSlotFor(ItemClass c)
	{
		SlotType[] candidates;
		if (isWeapon(c))
			candidates = new SlotType[] { SlotType.Weapon1, SlotType.Weapon2, SlotType.Weapon3 };
		else if (c == ItemClass.Helmet)
			candidates = new SlotType[] { SlotType.Head };
		else if (c == ItemClass.Vest)
			candidates = new SlotType[] { SlotType.Chest };
		else if (c == ItemClass.Throwable)
			candidates = new SlotType[] { SlotType.Throwable };
		else if (c == ItemClass.Consumable)
			candidates = new SlotType[] { SlotType.Consumable };
		else
			return SlotType.Backpack;

		for (int i = 0; i < candidates.Length; i++)
		{
			if (getInventorySlotOfSlotType(candidates[i]) == null)
				return candidates[i];
		}
		return SlotType.Backpack;
	}

	/// <summary>
	/// Every caller passes false for both flags (or leaves them out); nothing in the scripts shows
	/// another use, so they change nothing.
	/// </summary>
	public void addItem(ItemType t, int count, bool flag1 = false, bool flag2 = false)
	{
		ItemInfo info = System_Items.singleton.GetItemInfo(t);
		ItemClass c = getItemClass(t);
		InventorySlot equipped = null;

		if (isWeapon(c))
		{
			InventorySlot s = new InventorySlot();
			s.type = t;
			s.count = count;
			s.slotType = getFreeSlotFor(c);
			slots.Add(s);
			if (s.slotType != SlotType.Backpack)
				equipped = s;
		}
		else
		{
			int maxStack = info != null ? info.maxStack : 1;
			int left = count;
			for (int i = 0; i < slots.Count && left > 0; i++)
			{
				if (slots[i].type != t || slots[i].count >= maxStack)
					continue;
				int n = System.Math.Min(maxStack - slots[i].count, left);
				slots[i].count += n;
				left -= n;
			}
			while (left > 0)
			{
				InventorySlot s = new InventorySlot();
				s.type = t;
				s.count = System.Math.Min(maxStack, left);
				s.slotType = getFreeSlotFor(c);
				slots.Add(s);
				left -= s.count;
			}
		}

		onInventoryModified();
		if (equipped != null)
		{
			for (int q = 0; q < eventHandlers.Count; q++)
				eventHandlers[q].OnInventorySlotEquipped(equipped);
		}
	}

	public InventorySlot getInventorySlotOfSlotType(SlotType st)
	{
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i].slotType == st)
				return slots[i];
		}
		return null;
	}

	public int getItemCount(ItemType t)
	{
		int c = 0;
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i].type == t)
				c += slots[i].count;
		}
		return c;
	}

	public bool hasItem(ItemType t, int count)
	{
		return getItemCount(t) >= count;
	}

	/// <summary>
	/// Takes count of t from the last stacks first and drops the stacks it empties; refused, with
	/// nothing taken, when the player holds fewer. Callers tell the listeners (onInventoryModified).
	/// </summary>
	public bool takeFunds(ItemType t, int count)
	{
		if (!hasItem(t, count))
			return false;

		int left = count;
		for (int i = slots.Count - 1; i >= 0 && left > 0; i--)
		{
			if (slots[i].type != t)
				continue;
			int n = System.Math.Min(slots[i].count, left);
			slots[i].count -= n;
			left -= n;
			if (slots[i].count == 0)
				slots.RemoveAt(i);
		}
		return true;
	}

	public bool canBuy(Buildable b)
	{
		return canBuy(b.reqTypes, b.reqCnts);
	}

	public bool canBuy(Constructable c)
	{
		return canBuy(c.reqTypes, c.reqCnts);
	}

	public bool takeFunds(Buildable b)
	{
		return takeFunds(b.reqTypes, b.reqCnts);
	}

	public bool takeFunds(Constructable c)
	{
		return takeFunds(c.reqTypes, c.reqCnts);
	}

	bool canBuy(ItemType[] reqTypes, int[] reqCnts)
	{
		for (int i = 0; i < reqTypes.Length; i++)
		{
			if (!hasItem(reqTypes[i], reqCnts[i]))
				return false;
		}
		return true;
	}

	bool takeFunds(ItemType[] reqTypes, int[] reqCnts)
	{
		if (!canBuy(reqTypes, reqCnts))
			return false;
		for (int i = 0; i < reqTypes.Length; i++)
			takeFunds(reqTypes[i], reqCnts[i]);
		return true;
	}

	public void deleteIventorySlot(InventorySlot slot)
	{
		slots.Remove(slot);
		for (int q = 0; q < eventHandlers.Count; q++)
			eventHandlers[q].OnInventorySlotDeleted(slot);
		onInventoryModified();
	}

	/// <summary>
	/// Takes the slot out and tells the listeners, which put its items on the ground.
	/// </summary>
	public void dropInventorySlot(InventorySlot slot)
	{
		slots.Remove(slot);
		for (int q = 0; q < eventHandlers.Count; q++)
			eventHandlers[q].OnInventorySlotDropped(slot, slot.count);
		onInventoryModified();
	}

	public void deleteAllIventorySlots()
	{
		List<InventorySlot> old = slots;
		slots = new List<InventorySlot>();
		for (int i = 0; i < old.Count; i++)
		{
			for (int q = 0; q < eventHandlers.Count; q++)
				eventHandlers[q].OnInventorySlotDeleted(old[i]);
		}
		onInventoryModified();
	}

	/// <summary>
	/// Drops the stacks used up (a consumable eaten to 0; a weapon keeps its slot with an empty
	/// clip) and tells the listeners.
	/// </summary>
	public void onInventoryModified()
	{
		for (int i = slots.Count - 1; i >= 0; i--)
		{
			if (slots[i].count <= 0 && !isWeapon(getItemClass(slots[i].type)))
				slots.RemoveAt(i);
		}
		for (int q = 0; q < eventHandlers.Count; q++)
			eventHandlers[q].OnInventoryModified();
	}
}
