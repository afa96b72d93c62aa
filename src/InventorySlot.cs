/// <summary>
/// One stack of the player's inventory: what it holds, how many, and where it sits. A weapon's
/// count is the rounds in its clip.
/// </summary>
public class InventorySlot
{
	public ItemType type;
	public int count;
	public SlotType slotType;
}
