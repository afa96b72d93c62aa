/// <summary>
/// The inventory window; it registers on System_UIItems and starts hidden.
/// </summary>
public class UI_Inventory : UI_ItemsPanelBase
{
	void Awake()
	{
		System_UIItems.singleton.ui_inventory = this;
		Hide();
	}
}
