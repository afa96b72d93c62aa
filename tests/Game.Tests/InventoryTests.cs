using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The inventory's rules in an offline match: pickups taken with Use, stacks and slot types, a
/// consumable used with F, and a buildable's costs.
/// </summary>
public class InventoryTests : GameTest
{
	static System_Inventory Inv
	{
		get { return System_Inventory.singleton; }
	}

	// The host's default match, with the player's hands and bags emptied.
	static void StartEmptyHanded()
	{
		Assert.NotNull(StartMatch(AIGameMode.BaseBuilding, "FirstIsland", 8, 8));
		Inv.deleteAllIventorySlots();
	}

	// Drops a pickup at the player's feet and takes it with the Use key.
	static ItemPickup PickUp(ItemType t, int count)
	{
		ItemPickup p = new GameObject("pickup").AddComponent<ItemPickup>();
		p.itemType = t;
		p.count = count;
		p.bDroppedByPlayer = true;
		p.transform.position = PlayerCharacter.Singleton.transform.position + Vector3.forward * 0.5f;
		Frames(1);
		Press(KeyCode.Tab);
		return p;
	}

	static int[] Stacks(ItemType t, SlotType st)
	{
		return Inv.slots.Where(s => s.type == t && s.slotType == st).Select(s => s.count).ToArray();
	}

	[Fact]
	public void PickupsTakenWithUseStackByMaxStackAndSlotType()
	{
		StartEmptyHanded();

		ItemPickup planks = PickUp(ItemType.Plank, 250);
		Assert.True(planks == null);
		Assert.Equal(new[] { 200, 50 }, Stacks(ItemType.Plank, SlotType.Backpack));

		PickUp(ItemType.Bandage, 7);
		Assert.Equal(new[] { 5 }, Stacks(ItemType.Bandage, SlotType.Consumable));
		Assert.Equal(new[] { 2 }, Stacks(ItemType.Bandage, SlotType.Backpack));

		PickUp(ItemType.Helmet_M88, 1);
		PickUp(ItemType.Helmet_Bust, 1);
		Assert.Equal(ItemType.Helmet_M88, Inv.getInventorySlotOfSlotType(SlotType.Head).type);
		Assert.Equal(new[] { 1 }, Stacks(ItemType.Helmet_Bust, SlotType.Backpack));

		// Out of reach: Use takes nothing.
		ItemPickup far = new GameObject("far").AddComponent<ItemPickup>();
		far.itemType = ItemType.Scrap;
		far.transform.position = PlayerCharacter.Singleton.transform.position + Vector3.forward * 10f;
		Frames(1);
		Press(KeyCode.Tab);
		Assert.Equal(0, Inv.getItemCount(ItemType.Scrap));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ConsumableIsUsedFromItsSlot()
	{
		StartEmptyHanded();
		PickUp(ItemType.Bandage, 2);
		Character ch = PlayerCharacter.Singleton.ch;
		ch.health = 50;

		Press(KeyCode.F);
		Assert.Equal(80, ch.health);
		Assert.Equal(1, Inv.getInventorySlotOfSlotType(SlotType.Consumable).count);

		Press(KeyCode.F);
		Assert.Null(Inv.getInventorySlotOfSlotType(SlotType.Consumable));
		Assert.Equal(0, Inv.getItemCount(ItemType.Bandage));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void BuildableCostsAreCheckedAndTaken()
	{
		StartEmptyHanded();
		// The build ghost is there only while a hammer is in hand: take one and wait out its raise.
		PickUp(ItemType.Hammer, 1);
		Frames(12);
		Buildable b = BuildSystem.Singleton.getActiveBuildable();
		b.reqTypes = new[] { ItemType.Plank, ItemType.Scrap };
		b.reqCnts = new[] { 30, 5 };

		PickUp(ItemType.Plank, 220);
		Assert.False(BuildSystem.Singleton.canAffordCurrentBuildable());
		PickUp(ItemType.Scrap, 5);
		Assert.True(BuildSystem.Singleton.canAffordCurrentBuildable());

		Assert.True(Inv.takeFunds(b));
		Assert.Equal(190, Inv.getItemCount(ItemType.Plank));
		Assert.Equal(0, Inv.getItemCount(ItemType.Scrap));
		Assert.Equal(new[] { 190 }, Stacks(ItemType.Plank, SlotType.Backpack));
		Assert.False(BuildSystem.Singleton.canAffordCurrentBuildable());
		Assert.False(Inv.takeFunds(b));
		Assert.Equal(190, Inv.getItemCount(ItemType.Plank));
	}
}
