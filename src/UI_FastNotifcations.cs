/*
 * Shows general on-screen notifications with the same pooling as the kill list, but with ten slots
 * and text uppercased before display. It registers with System_HUD whenever that singleton exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FastNotifcations : MonoBehaviour {
	public Object Prefab_NewItem;

	UI_FastNotif[] Slots = new UI_FastNotif[10];

	// Use this for initialization
	void Awake () {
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
		// Registration happens only if System_HUD has loaded first; otherwise the HUD's null
		// checks skip its notification calls.
		if (System_HUD.singleton != null) {
			System_HUD.singleton.ui_fastNotifications = this;
		}

	}

	void RespawnItem(UI_FastNotif slot, string leftText, string rightText, float duration){
		slot.gameObject.SetActive (true);
		slot.gameObject.transform.SetParent (transform);
		slot.gameObject.transform.localScale = Vector3.one;
		slot.leftDuration = duration;
		slot.secsDuration = duration; 
		slot.leftText.text = leftText;
		slot.rightText.text = rightText;
		slot.gameObject.transform.SetSiblingIndex (Slots.Length);
	}

	public void TriggerFastNotification(string leftText, string rightText, float duration){
		bool notifFound = false;
		leftText = (leftText.ToUpper()) ;
		rightText = (rightText.ToUpper());
		foreach (UI_FastNotif slot in Slots) {
			if (!slot.gameObject.active) {
				RespawnItem(slot, leftText, rightText, duration);
				notifFound = true;
				break;
			}
		}
		if (!notifFound) {
			// With all ten slots showing, the first child is overwritten. Each new message is
			// moved to the end, so among pooled items this is the one shown earliest.
			Transform child = transform.GetChild(0);
			if (child != null)
				RespawnItem(child.gameObject.GetComponent<UI_FastNotif>(), leftText, rightText, duration);
			else
				RespawnItem(Slots[Slots.Length-1], leftText, rightText, duration);
		}
    }
}
