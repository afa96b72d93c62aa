/*
 * Load loads the scene of the item windows, and each window's Awake stores itself in one of the
 * fields here. The Show methods work only while that scene is loaded and its windows have woken.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the item windows, which live in the scene it loads and register themselves here.
/// </summary>
public class System_UIItems : ISystem
{
	public static System_UIItems singleton;
	public static SystemGroup __group = SystemGroup.Game;

	public UI_Inventory ui_inventory;
	public UI_Crafting ui_crafting;
	public UI_Trading ui_trade;
	public UI_Anims ui_anims;
	public UI_Extras ui_extras;

	public override void Load()
	{
		base.Load();
		// This is set before the scene loads because the windows' Awake reads singleton to
		// register.
		singleton = this;
		Core.LoadScene("Additive_UIItems", LoadSceneMode.Additive);
	}

	public override void Unload()
	{
		base.Unload();
		Core.UnloadScene("Additive_UIItems");
		singleton = null;
	}

	public void ShowInventory()
	{
		ui_inventory.Show();
	}

	public void ShowCrafting()
	{
		ui_crafting.Show();
	}

	public void ShowExtras()
	{
		ui_extras.Show();
	}

	public void ShowAnims()
	{
		ui_anims.Show();
	}

	/// <summary>
	/// The trading window keeps the trader so that hiding it tells the trader the trade finished.
	/// </summary>
	public void ShowTrading(IUITrader trader)
	{
		ui_trade.Show(trader);
	}
}
