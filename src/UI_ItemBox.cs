using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item shown in a window; as a crafting ingredient it shows how many the player holds of
/// the count required.
/// </summary>
public class UI_ItemBox : MonoBehaviour
{
	public ItemType itemType;
	public UI_ItemBoxType type;
	public int requiredCountToCraft;

	public void UpdateData()
	{
		ItemInfo info = System_Items.singleton.GetItemInfo(itemType);
		string label = info != null ? info.Name : itemType.ToString();
		if (type == UI_ItemBoxType.CraftingIngredients)
			label += " " + System_Inventory.singleton.getItemCount(itemType) + "/" + requiredCountToCraft;
		GetComponentInChildren<Text>().text = label;
	}
}
