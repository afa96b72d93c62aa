/*
 * Offers the player's starting items through a dialog paid for by a rewarded ad or 10 gold. Show
 * returns early for the zombie team. It grants the items directly in the full version or within
 * 360 seconds of the last purchase, and otherwise makes the dialog visible. Items are handed out
 * half a second later through GiveItemsWithDelay.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

public class Dialog_DialogFreeGun : MonoBehaviour
{
	public static Dialog_DialogFreeGun Singleton=null;

	/// <summary>
	/// Static, so the cooldown carries across dialog instances; a value of 0 means nothing bought
	/// yet and turns off the cooldown shortcut in Show.
	/// </summary>
	private static float lastBoughTime;
	private float timeForNextAd=360.0f;

	public void Awake()
	{
		Singleton = this;
	}

	public bool IsVisible()
	{
		return this.gameObject.active;
	}

	public void RewardAd_Callback_FreeGun(ShowResult result) {
		switch (result)
		{
		case ShowResult.Finished:
			Invoke("GiveItemsWithDelay", 0.5f);
			lastBoughTime=Time.time;
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			System_UINotification.SafeShow("VIDEO NOT AVAILABLE RIGHT NOW, TRY AGAIN LATER!");
			break;
		}

		// The dialog closes for every ad result, including a failed one.
		this.gameObject.SetActive (false);
	}

	private void GiveItemsWithDelay()
	{

		if (PlayerCharacter.Singleton != null) {
			PlayerCharacter.Singleton.giveStartingItems ();
		}


	}

	public void Show ()
	{

		Singleton = this;

		if ( (Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.Zombie1vsAll)||(Scene_Play.prefs_singleplayer_gamemode_id==AIGameMode.ZombieTDM) )
		{
			if (Scene_Play.prefs_singleplayer_gamemode_team_id==1)
			{
				return;//return if the selected team is zombie
			}
		}

		if (PlayerPrefs.GetInt("full_ver")==1)
		{
			Invoke("GiveItemsWithDelay",0.5f);
			return;
		}
		// Example: bought at 100 s and shown again at 300 s gives 200 < 360, so the items are
		// granted without the dialog.
		if (((Time.time-lastBoughTime)<timeForNextAd)&&(lastBoughTime!=0))
		{
			Invoke("GiveItemsWithDelay",0.5f);
			return;
		}

		this.gameObject.SetActive (true);

	}

	public void Response_Yes()
	{
		System_Main.ShowAd("rewardedVideo",RewardAd_Callback_FreeGun,true);
	}
	public void Response_Yes_forRewardAd()
	{
		System_Main.ShowAd("rewardedVideo",RewardAd_Callback_FreeGun,true);
	}





	public void Response_Yes_forGold()
	{
		// When the gold can't be taken, the dialog stays open and nothing is granted.
		if (System_Gold.TryTakeGold(10)) {
			
			this.gameObject.SetActive(false);
			
			lastBoughTime=Time.time;
			Invoke("GiveItemsWithDelay",0.5f);
		} else {
		}
	}

	public void Response_No()
	{
		this.gameObject.SetActive (false);
	}
}
