/*
 * A game-group system that owns the HUD. Load publishes the instance as the singleton and then
 * loads the additive HUD scene. The notification components in that scene register with the
 * singleton in their Awake, so the singleton has to be set first. The other methods forward to the
 * HUD and notification components or fan out to every listener in eventHandlers. Unload removes
 * the scene and clears the singleton.
 */
using UnityEngine;

public class System_HUD : ISystem {
	public static System_HUD singleton;
	public static SystemGroup __group = SystemGroup.Game;


	public UI_HUD uiHud;
	public EventHandlers<IListener_HUD> eventHandlers = new EventHandlers<IListener_HUD>();

	public UI_FastNotifcations ui_fastNotifications;
	public UI_FastKillNotifications ui_fastKillNotifications;

	public void Trigger_OnShoot(int totalAmmo, int totalClip){
		for (int i = 0; i < eventHandlers.Count; i++) {
			eventHandlers[i].OnShoot(totalAmmo, totalClip);
		}
	}
	public void Trigger_OnDied(int hp){
		for (int i = 0; i < eventHandlers.Count; i++) {
			eventHandlers[i].OnDied(hp);
		}
	}

	public static float DefaultFastNotifDuration = 6f;
	public void TriggerFastNotifcation(string leftTxt){
		// The short form shows leftTxt alone, with an empty right side, for
		// DefaultFastNotifDuration seconds (6 unless changed).
		TriggerFastNotifcation(leftTxt, "", DefaultFastNotifDuration);
	}
	public void TriggerFastNotifcation(string leftTxt, string rightTxt, float duration){
		if (ui_fastNotifications != null) {
			ui_fastNotifications.TriggerFastNotification (leftTxt, rightTxt, duration);
		}
	}

	public void TriggerKillNotifcation_Custom(string txt){
		if (ui_fastKillNotifications != null) {
			ui_fastKillNotifications.TriggerFastNotification (txt, "", 8, false);
		}
	}
	public void TriggerKillNotifcation(string killerName, string killedName, string weaponName){
		if (ui_fastKillNotifications != null) {
			// Kill lines have all three names uppercased and show for 8 seconds without the custom
			// color.
			ui_fastKillNotifications.TriggerFastNotification (killerName.ToUpper() + " killed " + killedName.ToUpper() +" with " + weaponName.ToUpper(), "", 8, false);
		}
	}

	public void ToggleCrosshair(bool state){
		if (uiHud != null) {
			uiHud.ToggleCrosshair (state);
		}
	}

	public void SetUse(bool state, Sprite ico){
		if (uiHud != null) {
			uiHud.SetUse (state, ico);
		}
	}

	/// <summary>
	/// Unlike the other forwarders, these two do not check uiHud, so it has to be assigned before
	/// they are called.
	/// </summary>
	public void UpdateHpBar(float newFrac, float clampedFrac){
		uiHud.UpdateHpBar (newFrac, clampedFrac);
	}
	public void UpdateStaminaBar(float newFrac, float clampedFrac){
		uiHud.UpdateStaminaBar (newFrac, clampedFrac);
	}
	/// <summary>
	/// Static so it can be called without a reference; it does nothing while the system is unloaded
	/// or the HUD is not attached.
	/// </summary>
	public static void SetPlayerNum(string text){
		if (singleton == null)
			return;

		if (singleton.uiHud == null)
			return;
		
		singleton.uiHud.SetPlayerNum (text);
	}

	public override void Load(){
		base.Load();
		singleton = this;

		Core.LoadScene("Additive_HUD", UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	public override void Unload(){
		base.Unload();

		Core.UnloadScene("Additive_HUD");
		singleton = null;
	}
}
