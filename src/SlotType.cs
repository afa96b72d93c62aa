/// <summary>
/// Inventory slot kinds, with Any at zero.
/// </summary>
public enum SlotType
{
	Any,
	Backpack,
	Head,
	Chest,
	Weapon1,
	Weapon2,
	Weapon3,
	Throwable,
	Consumable,
	Fists
}
