using UnityEngine.UI;

/// <summary>
/// The trading window: shows whom the player trades with, and tells the trader when it closes.
/// </summary>
public class UI_Trading : UI_ItemsPanelBase
{
	public Text txt_traderName;

	IUITrader trader;

	void Awake()
	{
		System_UIItems.singleton.ui_trade = this;
		Hide();
	}

	public void Show(IUITrader t)
	{
		trader = t;
		txt_traderName.text = t.getTraderName();
		Show();
	}

	public override void Hide()
	{
		base.Hide();
		if (trader != null)
		{
			IUITrader t = trader;
			trader = null;
			t.onTradeFinished();
		}
	}
}
