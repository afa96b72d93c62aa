/*
 * Drives the main menu through its public calls and checks what the player would see. Each test
 * loads the MainMenu scene and reaches the panels through the menu singleton. Hidden panels and
 * dialogs are found with Get, and open dialogs are read through Message. Saved values are read
 * back from PlayerPrefs. The base class gives each test an empty PlayerPrefs folder, so a test
 * that needs saved gold, stats or a message sets it before the scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The main menu as the player meets it (jobs M1-M15): the start, the panels, the nickname, the
/// match set-ups, stats, upgrades, the daily reward, settings, rate/credits/quit and the message
/// dialog. M7's purchase, M10 and M13 are in CharacterLookTests and MonetisationTests.
/// </summary>
public class MainMenuTests : GameTest, IListener_MainMenu
{
	/// <summary>
	/// The last content the menu reported to this listener. It is set only after M2 adds the test
	/// as a handler.
	/// </summary>
	private IContent shown;

	public void OnMainMenuContentChanged(IContent newContent)
	{
		shown = newContent;
	}

	/// <summary>
	/// This reads the singleton on each use, so after a second LoadScene it returns the new scene's
	/// menu.
	/// </summary>
	private static UI_MainMenu Menu { get { return System_MainMenu.singleton.ui_mainMenu; } }

	// Panels and dialogs start closed, so they are looked up among the inactive objects too.
	private static T Get<T>() where T : Object
	{
		// Index 0 throws when no object of the type exists, so a missing panel fails the test at
		// this point.
		return Resources.FindObjectsOfTypeAll<T>()[0];
	}

	// The text of the message dialog while it is open.
	private static string Message
	{
		// A hidden dialog gives null rather than its old text, so a test can tell a closed dialog
		// from a stale message.
		get { return Dialog_SimplyDialog.singleton.gameObject.activeSelf ? Dialog_SimplyDialog.singleton.txt_content.text : null; }
	}

	[Fact]
	public void M1_StartLoadsTheSystemsScenesUpgradeRowsPanelAndCharacter()
	{
		// This is set before the scene loads; the menu's start shows it in the message dialog, as
		// checked below.
		Scene_MainMenu.startingMessage = "Disconnected";
		LoadScene("MainMenu", 5);

		foreach (string scene in new[] { "ActionChooser", "AutoQualityChooser", "Upgrades", "Settings", "CharactersSystem",
			"CharactersSystem_Blocky", "Garage", "Water", "UIGold", "MainMenu_New", "LoadScreen", "Clouds", "SimplyDialog" })
			Assert.Contains("Additive_" + scene, EngineHost.LoadedScenes);
		// No nickname is saved in the fresh PlayerPrefs, so the default name is shown.
		Assert.Equal("Unknown Player", Menu.visibleName.text);
		Assert.True(Advertisement.isInitialized);
		Assert.Equal(new[] { "Health", "Stamina", "Health Regen Speed", "Jump Force", "Run Speed" },
			System_Upgrades.singleton.uiUpgrades.uiUpgradesList.Select(i => i.title.text));
		Assert.True(Get<Content_Home>().gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("PresentationCharacter"));
		Assert.Equal("Disconnected", Message);
		Assert.False(System_LoadScreen.singleton.loadScreen.gameObject.activeSelf);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M2_SwitchingPanelsHidesTheOldShowsTheNewAndTellsListeners()
	{
		LoadScene("MainMenu");
		System_MainMenu.singleton.eventHandlers.AddHandler(this);
		// No ad has been shown yet. The content change below must set this time.
		Assert.Equal(0f, System_Main.LastAdTime);

		Content_Upgrades upgrades = Get<Content_Upgrades>();
		Menu.ChangeActiveContent(upgrades);
		Assert.Same(upgrades, shown);
		Assert.False(Get<Content_Home>().gameObject.activeSelf);
		Assert.True(upgrades.gameObject.activeSelf && System_Upgrades.singleton.uiUpgrades.IsVisibile());
		Assert.NotEqual(0f, System_Main.LastAdTime); // the interstitial video on a change

		Menu.ChangeActiveContent(Get<Content_Settings>());
		Assert.False(System_Upgrades.singleton.uiUpgrades.IsVisibile());
		Menu.RefreshActiveContent();
		Assert.True(System_Settings.singleton.ui_settings.isVisible);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M3_NicknameIsCheckedAndCostsFiveGold()
	{
		LoadScene("MainMenu");
		Menu.ShowDialog("set_playername");
		Dialog_SetPlayername dialog = Get<Dialog_SetPlayername>();
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal("Unknown Player", dialog.playername.text);

		// A one-letter name is refused before any gold check.
		dialog.playername.text = "A";
		dialog.SaveByGold();
		Assert.Equal("Too short nickname", Message);

		dialog.playername.text = "Alice";
		dialog.SaveByGold();
		// A valid name with 0 gold is refused, and the dialog stays open for another try.
		Assert.Equal("Not enough gold!", Message);
		Assert.True(dialog.gameObject.activeSelf);

		// Exactly five gold, so a successful save leaves 0.
		System_Gold.GiveGold(5);
		dialog.SaveByGold();
		Frames(1);
		Assert.False(dialog.gameObject.activeSelf);
		Assert.Equal("Nickname was changed!", Message);
		Assert.Equal(0, System_Gold.GetGold());
		Assert.Equal("Alice", Menu.visibleName.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M4_OfflineSetUpGoesIntoTheMatchOnItsMap()
	{
		LoadScene("MainMenu");
		Content_Play play = Get<Content_Play>();
		Menu.ChangeActiveContent(play);
		// The mode's enum value is used directly as the dropdown index.
		play.dropdownGamemode.value = (int)AIGameMode.DefendBeach;
		play.RefreshTeams(); // what the mode dropdown's change calls
		play.RefreshMap();
		Assert.Equal(System_Maps.getMapLabelNamesForGameMode(AIGameMode.DefendBeach).Select(l => l.ToUpper()),
			play.dropdownMap.options.Select(o => o.text));

		play.Play();
		Assert.True(System_LoadScreen.singleton.loadScreen.gameObject.activeSelf);
		Assert.Equal(AIGameMode.DefendBeach, Scene_Play.prefs_singleplayer_gamemode_id);
		// With no saved choice, difficulty 2 is used. There are 12 per team, and team A gives one
		// place to the player.
		Assert.Equal(2, Scene_Play.prefs_singleplayer_difficulity);
		Assert.Equal(11, Scene_Play.prefs_singleplayer_opponents_team_a); // 12 less the player
		Assert.Equal(12, Scene_Play.prefs_singleplayer_opponents_team_b);
		// Three frames of 0.05 s let the load screen bring in Play and the map scene.
		Frames(3);
		Assert.Contains("Play", EngineHost.LoadedScenes);
		Assert.Contains("Additive_" + Scene_Play.requestedMapName, EngineHost.LoadedScenes);
	}

	[Fact]
	public void M5_OlderPlayDialogGivesTheModeItsFixedMap()
	{
		LoadScene("MainMenu");
		Menu.DoAction("play_offline");
		Dialog_PlayPrefs dialog = Get<Dialog_PlayPrefs>();
		Assert.True(dialog.gameObject.activeSelf);
		// The older dialog shows 32 opponents by default.
		Assert.Equal("32", dialog.txt_opponents.text);

		// Unlike in M4, the index is looked up by the mode's label.
		int beach = dialog.dropdownGamemode.options.FindIndex(o => o.text == System_Maps.getGameModeLabel(AIGameMode.DefendBeach));
		dialog.dropdownGamemode.value = beach;
		dialog.OnDropdownGameModeChanged(beach);
		Assert.Equal(new[] { "ATTACKERS", "DEFENDERS" }, dialog.dropdownTeam.options.Select(o => o.text));
		dialog.Play();
		Assert.Equal(AIGameMode.DefendBeach, Scene_Play.prefs_singleplayer_gamemode_id);
		Frames(3);
		// This dialog sends DefendBeach to this one map.
		Assert.Contains("Additive_UgandaBeach", EngineHost.LoadedScenes);
	}

	[Fact]
	public void M6_RandomGameLoadsARandomisedMatch()
	{
		LoadScene("MainMenu");
		Menu.DoAction("random_game");
		Assert.True(Scene_Play.prefs_singleplayer_bRandomGame);
		Assert.True(System_LoadScreen.singleton.loadScreen.gameObject.activeSelf);
		// Between them, the two random teams always hold 31 bots in this run.
		Assert.Equal(31, Scene_Play.prefs_singleplayer_opponents_team_a + Scene_Play.prefs_singleplayer_opponents_team_b);
		Frames(3);
		Assert.Contains("Additive_" + Scene_Play.requestedMapName, EngineHost.LoadedScenes);
	}

	[Fact]
	public void M7_WearingWithoutFifteenGoldIsRefused()
	{
		// Ten gold is saved under the balance's key. The wear needs fifteen, so the balance must
		// stay 10 and the skin colour must stay 0.
		System_SimplyData.SetInt("gametimestamp", 10);
		LoadScene("MainMenu");
		Content_Character content = Get<Content_Character>();
		Menu.ChangeActiveContent(content);
		content.DoAction("show_skin_colors");
		// This is the skin-colour item with id 4.
		content.OnClothItemSelected(content.clothViewContentTransf.GetComponentsInChildren<ClothViewItem>().First(i => i.clothId == 4));
		content.DoAction("put_on");
		Assert.Equal("Not enough gold!", Message);
		Assert.Equal(10, System_Gold.GetGold());
		Assert.Equal(0, PlayerPrefs.GetInt("skin_color_id"));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M8_StatsPanelListsTheSavedStatsAndResetsOne()
	{
		// The stat is saved before the panel builds its rows, so the first row must show 7.
		System_Main.SetStat(StatCode.Kills, 7);
		LoadScene("MainMenu");
		Content_Stats stats = Get<Content_Stats>();
		Menu.ChangeActiveContent(stats);
		// Twelve rows, with Kills first.
		Assert.Equal(12, stats.uiStatsList.Count);
		Assert.Equal("Kills", stats.uiStatsList[0].key.text);
		Assert.Equal("7", stats.uiStatsList[0].value.text);

		// A reset clears the row's text and the saved stat.
		stats.uiStatsList[0].ClickedReset();
		Assert.Equal("0", stats.uiStatsList[0].value.text);
		Assert.Equal(0, System_Main.GetStat(StatCode.Kills));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M9_UpgradeRowRewardedVideoAddsOnePointThenWaits()
	{
		LoadScene("MainMenu");
		Menu.ChangeActiveContent(Get<Content_Upgrades>());
		UIUpgradeItem health = System_Upgrades.singleton.uiUpgrades.uiUpgradesList[0];

		// The base class makes each rewarded video finish, so the first click adds one point.
		health.Clicked();
		Assert.Equal(1f, PlayerPrefs.GetFloat("extrahealth"));
		Assert.Equal("1%", health.value.text);

		// Twenty frames of 0.05 s pass one second, so the cooldown message's count starts at 119.
		Frames(20);
		health.Clicked();
		Assert.Equal(1f, PlayerPrefs.GetFloat("extrahealth"));
		Assert.StartsWith("The next rewarded video for FREE UPGRADE VALUE INCREASE can be displayed in 119", Message);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M11_DailyRewardIsClaimedOncePerDay()
	{
		LoadScene("MainMenu");
		DailyRewardSystem rewards = Get<DailyRewardSystem>();
		Menu.DoAction("show_daily_rewards");
		Assert.True(rewards.window.activeSelf);
		// The row is picked by its text, so the row order does not matter.
		DailyRewardItem day1 = rewards.DailyRewards.Single(d => d.TxtDay.text == "DAY 1");
		Assert.Equal("10 G", day1.TxtAmount.text);
		Assert.True(rewards.ClaimRwrd.interactable);

		// A claim gives the day's 10 gold, records day 1 and disables the button.
		rewards.ClaimReward();
		Assert.Equal(10, System_Gold.GetGold());
		Assert.Equal(1, System_Main.GetLastRewardDayNum());
		Assert.False(rewards.ClaimRwrd.interactable);


		// Back in the menu the same day: nothing left to claim.
		LoadScene("MainMenu");
		rewards = Get<DailyRewardSystem>();
		Menu.DoAction("show_daily_rewards");
		Assert.False(rewards.ClaimRwrd.interactable);
		// A claim call on the disabled button gives no gold.
		rewards.ClaimReward();
		Assert.Equal(10, System_Gold.GetGold());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M12_FirstRunWritesDefaultsAndChangesReachTheListeners()
	{
		LoadScene("MainMenu");
		// The empty PlayerPrefs folder makes this a first run, so the defaults are written here.
		Assert.Equal(1, PlayerPrefs.GetInt("ver_settings"));
		Assert.Equal(4, PlayerPrefs.GetInt("graphics_quality"));
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("draw_dist"));

		Menu.DoAction("show_settings");
		UI_Settings settings = System_Settings.singleton.ui_settings;
		Assert.True(settings.isVisible);
		Assert.Equal(0.3f, settings.slider_drawDistance.value);
		Assert.True(settings.toggle_clouds.isOn);
		Assert.Equal(4, settings.dropdown_graphicsQuality.value);

		// Both sliders set to 1: the scaler's reference becomes 1000x800, the far clip plane
		// becomes 1024 and the GUI scale is saved.
		settings.OnSliderGUIScaleChanged(1f);
		settings.OnSliderDrawDistanceChanged(1f);
		Assert.Equal(new Vector2(1000f, 800f), Find<UnityEngine.UI.CanvasScaler>().referenceResolution);
		Assert.Equal(1024f, Camera.main.farClipPlane);
		Assert.Equal(1f, PlayerPrefs.GetFloat("gui_scale"));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M14_RateLikeCreditsAndQuit()
	{
		LoadScene("MainMenu");
		List<string> log = new List<string>();
		// Each URL the menu opens is logged with this prefix, and that is how the two calls are
		// counted.
		Application.logMessageReceived += (text, stack, type) => log.Add(text);

		Menu.Rate();
		Menu.LikeUS();
		Assert.Equal(2, log.Count(l => l.StartsWith("Application.OpenURL: ")));

		// The rating window opens now and then for a version not rated yet, never for a rated one.
		Dialog_Rate rate = Get<Dialog_Rate>();
		// A fixed seed makes the 200 draws repeat from run to run.
		UnityEngine.Random.InitState(7);
		int opened = 0;
		// The window is hidden after each try, so each pass counts a fresh decision.
		for (int i = 0; i < 200; i++, rate.HideRatingWindow())
		{
			rate.DecideToShowRaitingWindow();
			opened += rate.Window_GameRating.activeSelf ? 1 : 0;
		}
		Assert.InRange(opened, 1, 30);
		// Once the running version is stored as rated, the decision must never open the window.
		PlayerPrefs.SetString("rated_ver", Application.version);
		rate.DecideToShowRaitingWindow();
		Assert.False(rate.Window_GameRating.activeSelf);

		Menu.DoAction("show_settings");
		System_Settings.singleton.ui_settings.ShowDialog_Credits();
		Dialog_Credits credits = Get<Dialog_Credits>();
		Assert.True(credits.gameObject.activeSelf);
		credits.Close();
		Assert.False(credits.gameObject.activeSelf);

		// Quit only flags the request on the host.
		Menu.DoAction("quit");
		Assert.True(EngineHost.QuitRequested);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M14_TappedStarLightsThatManyStars()
	{
		LoadScene("MainMenu");
		Dialog_Rate rate = Get<Dialog_Rate>();
		rate.ShowRatingWindow();
		// Star 3 lights the first three stars and leaves the last two faded.
		rate.Rating_OnPointerDownOnStar(3);
		Color lit = new Color(1f, 185f / 255f, 0f), faded = new Color(122f / 255f, 106f / 255f, 65f / 255f);
		Assert.Equal(new[] { lit, lit, lit, faded, faded }, rate.RatingStars.Select(s => s.color));
		// Eleven frames of 0.05 s make 0.55 s.
		Frames(11); // the window's close after half a second
		AssertNoScriptExceptions();
	}

	[Fact]
	public void M15_MessageDialogShowsTheTextUntilClosed()
	{
		LoadScene("MainMenu");
		// No starting message was set, so the dialog is closed at first, unlike in M1.
		Assert.Null(Message);
		System_UINotification.SafeShow("Hello");
		Assert.Equal("Hello", Message);
		Dialog_SimplyDialog.singleton.HIDE_WINDOW();
		Assert.Null(Message);
		// After it is hidden, the dialog opens again for a new message.
		System_UINotification.SafeShow("Again");
		Assert.Equal("Again", Message);
	}
}
