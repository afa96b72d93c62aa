/// <summary>
/// Pairs an item type with a count.
/// </summary>
public struct ItemOnList
{
	public ItemType type;

	public int count;
}
