using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The extras window: one row per extra that PlayerCharacter.setupExtras adds. Buying one asks the
/// listeners (IListener_Extras); when one allows it and none refuses, its price is taken in gold.
/// </summary>
public class UI_Extras : UI_ItemsPanelBase
{
	public EventHandlers<IListener_Extras> eventHandlers = new EventHandlers<IListener_Extras>();

	public GameObject prefab_extraItem;
	public Transform contentTransform;

	void Awake()
	{
		System_UIItems.singleton.ui_extras = this;
		Hide();
	}

	public static BuyableExtras CreateBuyableExtra(string label, string id, int price)
	{
		BuyableExtras e = new BuyableExtras();
		e.label = label;
		e.id = id;
		e.price = price;
		return e;
	}

	public void AddExtra(BuyableExtras e)
	{
		GameObject row = Instantiate(prefab_extraItem);
		row.SetActive(true);
		row.transform.SetParent(contentTransform);
		row.GetComponentInChildren<Text>().text = e.label + " (" + e.price + " gold)";
		row.GetComponent<Button>().onClick.AddListener(delegate { BuyExtra(e); });
	}

	public void BuyExtra(BuyableExtras e)
	{
		if (!NetGame.isExtrasAllowed(e))
			return;
		if (System_Gold.GetGold() < e.price)
		{
			System_UINotification.SafeShow("Not enough gold!");
			return;
		}

		bool allowed = false;
		for (int i = 0; i < eventHandlers.Count; i++)
		{
			BuyableExtrasBuyResult r = eventHandlers[i].OnExtraBought(e);
			if (r == BuyableExtrasBuyResult.Disallow)
				return;
			if (r == BuyableExtrasBuyResult.Allow)
				allowed = true;
		}
		if (allowed)
			System_Gold.TryTakeGold(e.price);
	}
}
