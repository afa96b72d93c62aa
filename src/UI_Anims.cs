/// <summary>
/// The animations window; it registers on System_UIItems and starts hidden.
/// </summary>
public class UI_Anims : UI_ItemsPanelBase
{
	void Awake()
	{
		System_UIItems.singleton.ui_anims = this;
		Hide();
	}
}
