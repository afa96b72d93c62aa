/*
 * Acts as a test trader stocked with random items, holding up to 20 slots of at most 100 items
 * each. The player buys through tryTakeItem, which drains trader slots and then gives the full
 * count, and sells through tryAddItem, which checks the player's stock and the trader's free space
 * before filling slots and charging the player. Pressing T opens the trading UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TradingTest : MonoBehaviour, IUITrader
{
    public List<InventorySlot> items = new List<InventorySlot>();
    int maxItemsPerSlot = 100;
    int maxSize = 20;

    public string getTraderName()
    {
        return "Air Drop";
    }

    public void onTradeFinished()
    {
    }

    void removeEmptySlots()
    {
        // Stepping i back after RemoveAt stops the loop from skipping the slot that moves into the
        // freed index.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].type == ItemType.None || items[i].count == 0)
            {
                items.RemoveAt(i);
                i--;
            }
        }
    }

    public int calculateTotalItemCount(ItemType t)
    {
        int c = 0;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].type == t)
            {
                c += items[i].count;
            }
        }
        return c;
    }

    /// <summary>
    /// The player buys count of t. The call fails without changes if the trader holds fewer.
    /// Otherwise the full count goes to the player's inventory.
    /// </summary>
    public bool tryTakeItem(InventorySlot slot, ItemType t, int count)
    {
        int togive = count;
        int mycount = calculateTotalItemCount(t);
        if (mycount < togive)
        {
            return false;
        }
        // Slots are drained from the last one back, e.g. with slots of 10 then 50, taking 30
        // leaves 10 and 20.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].type == t)
            {
                if (items[i].count <= togive)
                {
                    togive -= items[i].count;
                    items[i].count = 0;
                    items[i].type = ItemType.None;
                    if (togive == 0)
                    {
                        break;
                    }
                }
                else
                {
                    items[i].count -= togive;
                    break;
                }
            }
        }
        // Slots emptied above are dropped only after the loop, so indices stay valid while it
        // runs.
        removeEmptySlots();
        System_Inventory.singleton.addItem(t, count, false, false);
        return true;
    }

    private InventorySlot registerSlot(ItemType t)
    {
        // Reuses the first slot of this type with room left; only when none has room is a new slot
        // appended, and null is returned once all 20 slots are in use.
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].type == t && items[i].count < maxItemsPerSlot)
            {
                return items[i];
            }
        }
        if (items.Count == maxSize)
        {
            return null;
        }
        InventorySlot newSlot = new InventorySlot();
        newSlot.type = t;
        newSlot.count = 0;
        items.Add(newSlot);
        return newSlot;
    }

    public int calculateAvailablePlaceFor(ItemType t)
    {
        // Each unused slot offers 100, plus the room left in slots of this type, e.g. 18 slots in
        // use with this type at 30 and 100 gives 2*100 + 70 + 0 = 270.
        int freePlace = (maxSize - items.Count) * maxItemsPerSlot;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].type == t)
            {
                freePlace += maxItemsPerSlot - items[i].count;
            }
        }
        return freePlace;
    }

    public bool tryAddItem(InventorySlot srcSlot, ItemType t, int count)
    {
        int togive = count;
        if (!System_Inventory.singleton.hasItem(t, togive))
        {
            return false;
        }
        int availablePlace = calculateAvailablePlaceFor(t);
        if (availablePlace < togive)
        {
            return false;
        }
        //place the items!
        while (togive != 0)
        {
            InventorySlot s = registerSlot(t);
            if (s == null)
            {
                return false;
            }
            // Each pass fills the chosen slot up to the limit, e.g. 250 items go in as 100, 100
            // and 50 across fresh slots.
            int room = maxItemsPerSlot - s.count;
            int amount;
            if (room > togive)
            {
                amount = togive;
            }
            else
            {
                amount = room;
            }
            s.count += amount;
            togive -= amount;
        }
        // The player is charged the full count only after all items are placed.
        System_Inventory.singleton.takeFunds(t, count);
        return true;
    }

    public List<InventorySlot> getItems()
    {
        return items;
    }

    public int getMaxSize()
    {
        return maxSize;
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 15; i++)
        {
            // Draws 15 random type values from 0 to 53; any that come out as None are skipped, so
            // there may be fewer than 15 slots, each holding 1 to 9 items.
            ItemType itemType = (ItemType)UnityEngine.Random.Range(0, 54);
            if (itemType == ItemType.None)
            {
                Core.DebugLog("SetChestState: someone tried to instance the ItemType.None");
                continue;
            }
            InventorySlot slot = new InventorySlot();
            slot.type = itemType;
            slot.count = UnityEngine.Random.Range(1, 10);
            items.Add(slot);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            System_UIItems.singleton.ShowTrading(this);
        }
    }
}
