/*
 * Shows kill messages from a fixed pool of notification items created once in Awake. Each item
 * starts unparented and inactive. A message takes the first inactive item. When every item is
 * showing, it reuses the first child of this object; since each shown item is moved to the last
 * position, that is the pooled item shown earliest. Items unparent and deactivate themselves when
 * their time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FastKillNotifications : MonoBehaviour {
	public Object Prefab_NewItem;

	UI_FastNotif[] Slots = new UI_FastNotif[5];
	public int FOR_CHAT_SLOT_NUM = 5;
	
	// Use this for initialization
	void Awake () {
		// Unless notUseSingleton is set, the pool size comes from FOR_CHAT_SLOT_NUM and the
		// component registers with System_HUD. Otherwise the default 5 slots are kept and it stays
		// unregistered.
		if (!notUseSingleton) {
			Slots = new UI_FastNotif[FOR_CHAT_SLOT_NUM];
		}
		for (int i = 0; i < Slots.Length; i++) {
			//Spawn Slots
			UI_FastNotif slot;
			slot = ((GameObject)GameObject.Instantiate (Prefab_NewItem)).GetComponent<UI_FastNotif> ();
			slot.transform.SetParent (null);
			slot.transform.localScale = Vector3.one;
			slot.leftDuration = 0;
			slot.secsDuration = 0;
			slot.gameObject.SetActive (false);
			Slots [i] = slot;
		}

		if (!notUseSingleton && System_HUD.singleton != null) {
			System_HUD.singleton.ui_fastKillNotifications = this;
		}

	}

	void RespawnItem(UI_FastNotif slot, string leftText, string rightText, float duration, bool useColor = false){
		slot.gameObject.SetActive (true);
		slot.gameObject.transform.SetParent (transform);
		slot.gameObject.transform.localScale = Vector3.one;
		slot.leftDuration = duration;
		slot.secsDuration = duration; 
		slot.leftText.text = leftText;
		slot.rightText.text = rightText;
		// Colors are only set when useColor is true, so a reused item otherwise keeps whatever
		// color it had before.
		if (useColor) {
			slot.leftText.color = colorHack;
			slot.rightText.color = colorHack;
		}

		// An index at or past the child count puts the item last, below the older messages.
		slot.gameObject.transform.SetSiblingIndex (Slots.Length);
	}

	public static Color colorHack = Color.white;

	public bool notUseSingleton; 

	public void TriggerFastNotification(string leftText, string rightText, float duration, bool useColor = false){
		bool notifFound = false;
		foreach (UI_FastNotif slot in Slots) {
			if (!slot.gameObject.active) {
				RespawnItem(slot, leftText, rightText, duration, useColor);
				notifFound = true;
				break;
			}
		}
		if (!notifFound) {
			Transform child = transform.GetChild(0);
			if (child != null)
				RespawnItem(child.gameObject.GetComponent<UI_FastNotif>(), leftText, rightText, duration, useColor);
			else
				RespawnItem(Slots[Slots.Length-1], leftText, rightText, duration, useColor);
		}
    }
}
