using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Base of the item windows (inventory, crafting, trading, animations, extras). While one is open
/// it blocks the game's input (System_InputController.isAnyGUIBlockingInput).
/// </summary>
public class UI_ItemsPanelBase : MonoBehaviour
{
	public GameObject window;

	List<GameObject> rows = new List<GameObject>();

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

	// The window's item boxes: the old ones go, then each new one is a copy of the box prefab.
	protected void ClearRows()
	{
		// Detached before Destroy, which finishes at the end of the frame.
		foreach (GameObject row in rows)
		{
			row.transform.SetParent(null);
			Destroy(row);
		}
		rows.Clear();
	}

	protected void AddRow(GameObject prefab_itemBox, Transform content, ItemType itemType, UI_ItemBoxType type, UnityAction onClick)
	{
		UI_ItemBox box = Instantiate(prefab_itemBox).GetComponent<UI_ItemBox>();
		box.gameObject.SetActive(true);
		box.transform.SetParent(content);
		box.itemType = itemType;
		box.type = type;
		box.UpdateData();
		box.GetComponent<Button>().onClick.AddListener(onClick);
		rows.Add(box.gameObject);
	}
}
