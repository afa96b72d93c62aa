/*
 * Tests the main menu's full-version unlock and the gold window's rewarded video.
 * StandInStore.acceptPurchases and Advertisement.standInResult set what the store and the video
 * report. After each call one frame runs, and then the test checks PlayerPrefs "full_ver", the
 * gold total or the dialog.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The menu's unlock button against the unpaid store, and the gold window's rewarded video.
/// </summary>
public class MonetisationTests : GameTest
{
	[Fact]
	public void UnlockPurchaseIsRefusedUntilTheStoreAcceptsIt()
	{
		LoadScene("MainMenu");
		UI_MainMenu menu = System_MainMenu.singleton.ui_mainMenu;

		menu.UnlockFullVer();
		Frames(1);
		// A refused purchase leaves the flag at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("full_ver"));

		StandInStore.acceptPurchases = true;
		menu.UnlockFullVer();
		Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("full_ver"));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void RewardedVideoGivesTenGoldThenShowsTheCooldown()
	{
		LoadScene("MainMenu");
		System_MainMenu.singleton.ui_mainMenu.DoAction("get_gold");
		UI_GoldWindow window = System_Gold.singleton.ui_goldWindow;

		window.RequestGoldRewardAd();
		Frames(1);
		Assert.Equal(10, System_Gold.GetGold());

		window.RequestGoldRewardAd();
		Frames(1);
		// A request during the cooldown adds no gold and opens the dialog instead.
		Assert.Equal(10, System_Gold.GetGold());
		Assert.True(Dialog_SimplyDialog.singleton.gameObject.activeSelf);
		Assert.StartsWith("The next reward video for FREE GOLD can be displayed in ", Dialog_SimplyDialog.singleton.txt_content.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void SkippedVideoGivesNothingAndStartsNoCooldown()
	{
		LoadScene("MainMenu");
		System_MainMenu.singleton.ui_mainMenu.DoAction("get_gold");
		UI_GoldWindow window = System_Gold.singleton.ui_goldWindow;

		Advertisement.standInResult = ShowResult.Skipped;
		window.RequestGoldRewardAd();
		Frames(1);
		Assert.Equal(0, System_Gold.GetGold());
		// A skipped video opens no dialog, and the finished one that follows still pays, so no
		// cooldown had started.
		Assert.False(Dialog_SimplyDialog.singleton.gameObject.activeSelf);

		Advertisement.standInResult = ShowResult.Finished;
		window.RequestGoldRewardAd();
		Frames(1);
		Assert.Equal(10, System_Gold.GetGold());
	}
}
