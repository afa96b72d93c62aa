/// <summary>
/// Catalogue entry of an item type (System_Items.ItemInfos): its name, class and how many fit in
/// one inventory slot. Nothing in the scripts reads the description.
/// </summary>
public class ItemInfo
{
	public string Name;
	public ItemClass itemClass;
	public int maxStack;

	public ItemInfo(string name, string desc, ItemClass itemClass) : this(name, desc, itemClass, false, 1)
	{
	}

	/// <summary>
	/// The flag is set only for Turret and Zone; nothing in the scripts reads it.
	/// </summary>
	public ItemInfo(string name, string desc, ItemClass itemClass, bool flag, int maxStack)
	{
		this.Name = name;
		this.itemClass = itemClass;
		this.maxStack = maxStack;
	}
}
