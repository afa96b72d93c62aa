/// <summary>
/// The crafting window; it registers on System_UIItems and starts hidden.
/// </summary>
public class UI_Crafting : UI_ItemsPanelBase
{
	void Awake()
	{
		System_UIItems.singleton.ui_crafting = this;
		Hide();
	}
}
