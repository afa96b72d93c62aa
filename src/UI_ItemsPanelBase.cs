using UnityEngine;

/// <summary>
/// Base of the item windows (inventory, crafting, trading, animations, extras). While one is open
/// it blocks the game's input (System_InputController.isAnyGUIBlockingInput).
/// </summary>
public class UI_ItemsPanelBase : MonoBehaviour
{
	public GameObject window;

	public bool isVisible
	{
		get
		{
			return window.active;
		}
	}

	public virtual void Show()
	{
		window.SetActive(true);
	}

	public virtual void Hide()
	{
		window.SetActive(false);
	}
}
