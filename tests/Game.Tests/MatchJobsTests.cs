/*
 * Plays the in-match jobs as xUnit tests built on the shared GameTest helpers. Each test starts a
 * match or loads a scene, drives it with key presses, direct calls on the game's singletons and
 * frame steps, then asserts on HUD text, character state, stats or files. The helpers at the top
 * reach the local player through PlayerCharacter.Singleton, spawn or look up bots through the AI
 * manager and Character.chars, and fire explosions through the weapon manager. Each helper that
 * changes the game steps frames afterwards so the game can react before the caller asserts. They
 * read match singletons, so they only work once a match is running.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The in-match jobs P14–P26 and the debug overlays D1–D2, each played in the match that the
/// host loads (scene "Play"), and the three other match scenes starting cleanly.
/// </summary>
public class MatchJobsTests : GameTest
{
	/// <summary>
	/// The local player's character, read from the PlayerCharacter singleton on every call, so it
	/// only works while a match has a spawned player.
	/// </summary>
	static Character Me
	{
		get { return PlayerCharacter.Singleton.ch; }
	}

	// A bot spawned by the match's AI manager at a distance ahead of the player.
	static CharacterAI Bot(float ahead, AITeam team = AITeam.None, ItemType weapon = ItemType.None)
	{
		// A negative distance puts the bot behind the player, as P17 does with -6. The two frames
		// let the new bot run its first updates before the caller inspects it.
		CharacterAI ai = System_AI.aiMgr.spawnAI(Me.transform.position + Me.transform.forward * ahead, team, weapon);
		Frames(2);
		return ai;
	}

	static CharacterAI BotOfTeam(AITeam team)
	{
		// Takes the first AI-driven character of the team; First throws when there is none, so the
		// match must have been started with bots on that team.
		return Character.chars.First(c => c.myAI != null && c.team == team).myAI;
	}

	// A grenade's blast at the victim, thrown by the owner (250 damage at its centre).
	static void Blast(Character victim, Character owner)
	{
		// The explosion is centred on the victim's own position, so the victim takes the full
		// centre damage. The frame after it lets death, kill counts and HUD text update before the
		// caller asserts.
		WeaponManager.Singleton.doExplosion_Interaction(victim.transform.position, owner, true, false);
		Frames(1);
	}

	// Writes lines to the debug overlay from its Update, as the network game does each frame.
	class DbgTxtSource : MonoBehaviour
	{
		/// <summary>
		/// Empty by default, so the source logs nothing until a test sets lines; Update sends the
		/// whole array again every frame.
		/// </summary>
		public string[] lines = new string[0];

		void Update()
		{
			foreach (string line in lines)
				System_DbgTxt.AddDbgTxt(line);
		}
	}

	static string[] FeedLines()
	{
		// Left text of each kill-feed row under the HUD's fast-notification panel, in child order;
		// P22 reads index 0 as the kill line.
		return System_HUD.singleton.ui_fastKillNotifications.GetComponentsInChildren<UI_FastNotif>().Select(n => n.leftText.text).ToArray();
	}

	[Fact]
	public void P14_WaterLevelPerMapAndDrowningOnlyWhereItKills()
	{
		// On the first island the water stands at 15: the player below it swims and lives.
		StartMatch(AIGameMode.Deathmatch, "FirstIsland");
		Assert.Equal(15f, System_Water.getWaterLevel());
		Me.transform.position = new Vector3(0, 5, 0);
		Frames(20);
		Assert.True(Me.isAlive());

		// On the world test map the water (24.2) drowns whoever sinks a unit below it.
		StartMatch(AIGameMode.Deathmatch, "WorldTest");
		Assert.Equal(24.2f, System_Water.getWaterLevel());
		// 22 is 2.2 below the level of 24.2, more than the one unit that drowns, and five frames
		// are enough for death to open the player summary.
		Me.transform.position = new Vector3(0, 22, 0);
		Frames(5);
		Assert.False(Me.isAlive());
		Assert.True(System_GameSummary.singleton.ui_playerSummary.isVisible);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P15_CloudsStreamAroundTheCameraAndGoWithTheSetting()
	{
		StartMatch();
		Frames(5);
		Transform container = Find<CloudsGen>().container;
		// Inactive children are filtered out, so only clouds in use are counted.
		Transform[] clouds = container.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
		Assert.Equal(15, clouds.Length);
		Assert.All(clouds, c => Assert.InRange(c.position.y, 80f, 120f));

		System_Settings.singleton.SetClouds(0);
		Frames(2);
		// At zero the container is emptied outright rather than hidden: childCount also counts
		// inactive children and still drops to 0.
		Assert.Equal(0, container.childCount);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P16_DaytimeTintsTheWaterByTheHour()
	{
		StartMatch();
		GameObject water = new GameObject("water_pro");
		MeshRenderer mr = water.AddComponent<MeshRenderer>();
		// Daytime is built here rather than taken from the scene, with its water object and the
		// two colours it blends between set directly.
		Daytime day = new GameObject("Daytime").AddComponent<Daytime>();
		day.WaterMat = water;
		day.NightWaterCol = new Color(0, 0, 0.2f);
		day.MidDayWaterCol = new Color(0.4f, 0.8f, 1f);

		// At 6.5 the colour sits halfway between night (0, 0, 0.2) and midday (0.4, 0.8, 1): red
		// 0.2 and blue 0.6 are the midpoints, and alpha stays 0.
		day.time = 6.5f;
		Frames(1);
		Color c = mr.material.GetColor("_horizonColor");
		Assert.Equal(0.2f, c.r, 3);
		Assert.Equal(0.6f, c.b, 3);
		Assert.Equal(0f, c.a);

		// At 13 the colour is fully the midday one (green 0.8); at 22 it is back to night (green
		// 0).
		day.time = 13f;
		Frames(1);
		Assert.Equal(0.8f, mr.material.GetColor("_horizonColor").g, 3);
		day.time = 22f;
		Frames(1);
		Assert.Equal(0f, mr.material.GetColor("_horizonColor").g, 3);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P17_BotSeesThePlayerAndDropsItsWeaponWhenKilled()
	{
		StartMatch();
		// -6 spawns the armed bot six units behind the player; within 40 frames it has picked him
		// as its enemy. Exactly two characters means the plain StartMatch adds no bots of its own.
		CharacterAI bot = Bot(-6, AITeam.None, ItemType.WP_Makarov);
		Frames(40);
		Assert.Equal(2, Character.chars.Count);
		Assert.Same(Me, bot.enemy);
		Assert.Equal(ItemType.WP_Makarov, bot.ch.getCurWeaponItemType());

		Blast(bot.ch, Me);
		Assert.False(bot.ch.isAlive());
		// The match's items lie about too: the bot's pistol is the one at its body.
		Assert.Contains(Object.FindObjectsOfType<ItemPickup>(), p => p.itemType == ItemType.WP_Makarov && p.gameObject.activeInHierarchy
			&& Vector3.Distance(p.transform.position, bot.ch.transform.position) < 3f);
		// A second blast at the body counts no second kill.
		Blast(bot.ch, Me);
		Assert.Equal(1, Me.kills);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P18_TeamDeathmatchSparesTeammatesAndEndsWhenATeamIsOut()
	{
		// The HUD's 2 RED and 1 BLUE are the player with one red bot, and one blue bot.
		StartMatch(AIGameMode.TeamDeathMatch, "Tabs1", 1, 1);
		Assert.Equal(AITeam.Reds, Me.team);
		CharacterAI mate = BotOfTeam(AITeam.Reds), foe = BotOfTeam(AITeam.Blues);
		Assert.Equal("2 RED   1 BLUE   0 DEAD", System_HUD.singleton.uiHud.txt_playerCountTitle.text);

		// The two bots are sent 100 units to opposite sides, 200 apart, so each blast reaches only
		// its own target.
		mate.agent.Warp(Me.transform.position + Vector3.right * 100);
		foe.agent.Warp(Me.transform.position + Vector3.left * 100);
		Frames(110);
		Blast(mate.ch, Me);
		// The teammate keeps his full 100 health: the blast owned by the player does not hurt his
		// own team.
		Assert.Equal(100f, mate.ch.health);

		Blast(foe.ch, Me);
		Assert.False(foe.ch.isAlive());
		Assert.Equal("2 RED   0 BLUE   1 DEAD", System_HUD.singleton.uiHud.txt_playerCountTitle.text);
		// With the only blue dead the round ends; 70 frames give the game summary time to show the
		// red win.
		Frames(70);
		Assert.True(System_GameSummary.singleton.ui_gameSummary.isVisible);
		Assert.Equal("ROUND FINISHED - RED WIN", System_GameSummary.singleton.ui_gameSummary.txt_title.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P19_DeathOpensThePlayerSummaryThenSpectateAndMenu()
	{
		StartMatch(AIGameMode.Deathmatch, "Tabs1", 1);
		CharacterAI bot = BotOfTeam(AITeam.None);
		bot.agent.Warp(Me.transform.position + Vector3.forward * 3);
		// From full health one hit can't kill: it leaves 22.
		Blast(Me, bot.ch);
		Assert.Equal(22f, Me.health);
		Blast(Me, bot.ch);
		Assert.False(Me.isAlive());

		UI_PlayerSummary summary = System_GameSummary.singleton.ui_playerSummary;
		Assert.True(summary.isVisible);
		Assert.Equal("You were killed!", summary.txt_title.text);
		// Rank 2/2: dying first of the two characters places the player last.
		Assert.Equal("2/2", summary.txt_rank.text);
		Assert.Equal(1, System_Main.GetStat(StatCode.Deaths));
		summary.Show(1, 2, 1, "Winner!", "Last one standing");
		Assert.Equal("Last one standing", summary.txt_subtitle.text);

		// DoAction takes the button's action name; "spectacor" is the one that closes the summary
		// and turns on spectator mode.
		summary.DoAction("spectacor");
		Frames(2);
		Assert.False(summary.isVisible);
		Assert.True(SpectatorCamera.isSpectatorModeActive());
		// The HUD hides what a spectator has no use for, such as his health and the shoot button.
		UI_HUD hud = System_HUD.singleton.uiHud;
		Assert.False(hud.hp.gameObject.activeInHierarchy);
		Assert.False(hud.transform.Find("ButtonShoot").gameObject.activeInHierarchy);
		Assert.True(hud.transform.Find("ButtonPauseMenu").gameObject.activeInHierarchy);
		// Holding W for ten frames must move the spectator camera more than half a unit, so the
		// camera is under the player's control after death.
		Vector3 from = Camera.main.transform.position;
		Input.SetKey(KeyCode.W, true);
		Frames(10);
		Input.SetKey(KeyCode.W, false);
		Assert.True(Vector3.Distance(from, Camera.main.transform.position) > 0.5f);

		// From spectating, the menu action ends the match: Scene_MainMenu is found and Scene_Play
		// is gone.
		summary.DoAction("menu");
		Frames(3);
		Assert.NotNull(Find<Scene_MainMenu>());
		Assert.Null(Find<Scene_Play>());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P20_RoundEndSummaryListsPlayersAndTheNextRoundStarts()
	{
		StartMatch(AIGameMode.Deathmatch, "Tabs1", 1);
		CharacterAI bot = BotOfTeam(AITeam.None);
		// The lone bot is sent 100 units away so nothing hurts the player before his blast kills
		// it.
		bot.agent.Warp(Me.transform.position + Vector3.right * 100);
		Frames(110);
		Blast(bot.ch, Me);
		Frames(70);

		UI_GameSummary summary = System_GameSummary.singleton.ui_gameSummary;
		Assert.True(summary.isVisible);
		Assert.Equal("ROUND FINISHED - YOU WON", summary.txt_title.text);
		// The header and both players, listed once although the end was found more than once.
		UI_GameSummaryListItem[] rows = summary.playerListContent.GetComponentsInChildren<UI_GameSummaryListItem>();
		Assert.Equal(new[] { "NICKNAME", Me.getNickName(), bot.ch.getNickName() }, rows.Select(r => r.nickname.text).ToArray());
		// rows[1] is the player's row, just under the header, with his one kill.
		Assert.Equal("1", rows[1].kills.text);
		Assert.StartsWith("NEXT ROUND STARTS IN 1", summary.txt_nextRound.text);

		Scene_Play before = Find<Scene_Play>();
		int waited = 0;
		// Waits up to 300 frames for the next round to replace Scene_Play, then pads the wait to
		// exactly 300 frames, so the total steps are the same however soon the reload came.
		for (; waited < 300 && Find<Scene_Play>() == before; waited++)
			Frames(1);
		Frames(300 - waited);
		Assert.NotNull(Find<Scene_Play>());
		Assert.NotSame(before, Find<Scene_Play>());
		// The new round needs frames to spawn the player again; by then the summary must be
		// hidden.
		for (int i = 0; i < 200 && PlayerCharacter.Singleton == null; i++)
			Frames(1);
		Assert.False(System_GameSummary.singleton.ui_gameSummary.isVisible);

		System_GameSummary.singleton.ui_gameSummary.DoAction("menu");
		Frames(3);
		Assert.NotNull(Find<Scene_MainMenu>());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P21_EscapePausesTheOfflineMatchAndThePauseMenuActs()
	{
		StartMatch();
		UI_PauseMenu pause = System_PauseMenu.singleton.ui_pauseMenu;
		// Escape toggles the pause menu and with it the offline game speed between 0 and 1.
		Press(KeyCode.Escape);
		Assert.True(pause.isVisible);
		Assert.Equal(0f, System_Main.gameSpeed);
		Press(KeyCode.Escape);
		Assert.False(pause.isVisible);
		Assert.Equal(1f, System_Main.gameSpeed);

		// Reopened, the options action opens settings over the pause menu; hiding settings leaves
		// the pause menu up for resume to close.
		Press(KeyCode.Escape);
		pause.DoAction("options");
		Assert.True(System_Settings.singleton.ui_settings.isVisible);
		System_Settings.singleton.HideSettingsWindow();
		pause.DoAction("resume");
		Frames(1);
		Assert.False(pause.isVisible);
		Assert.Equal(1f, System_Main.gameSpeed);

		Scene_Play before = Find<Scene_Play>();
		// restart_play reloads the match, so a new Scene_Play replaces the old one. After the
		// reload the pause menu is read again from the singleton rather than through the earlier
		// reference.
		pause.DoAction("restart_play");
		Frames(3);
		Assert.NotSame(before, Find<Scene_Play>());
		Frames(20);
		System_PauseMenu.singleton.ui_pauseMenu.DoAction("menu");
		Frames(3);
		Assert.NotNull(Find<Scene_MainMenu>());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P22_HudShowsHealthStaminaCountersKillFeedAndDamage()
	{
		StartMatch(AIGameMode.Deathmatch, "Tabs1", 1);
		UI_HUD hud = System_HUD.singleton.uiHud;
		CharacterAI bot = BotOfTeam(AITeam.None);
		Assert.Equal("100%", hud.hp.text);
		// ALIVE and TOTAL are separated by a tab; the player and the one bot make two.
		Assert.Equal("ALIVE 2\tTOTAL 2", hud.txt_playerCountTitle.text);

		bot.agent.Warp(Me.transform.position + Vector3.forward * 6);
		// This blast is centred 9 units behind the player, so only its edge reaches him: it leaves
		// 38% rather than taking the centre damage.
		WeaponManager.Singleton.doExplosion_Interaction(Me.transform.position + Vector3.back * 9, bot.ch, true, false);
		Frames(1);
		Assert.Equal("38%", hud.hp.text);

		Blast(bot.ch, Me);
		Assert.Equal("ALIVE 1\tTOTAL 2", hud.txt_playerCountTitle.text);
		// Both nicknames appear upper-cased in the feed line, followed by the weapon.
		Assert.Contains(Me.getNickName().ToUpper() + " killed " + bot.ch.getNickName().ToUpper() + " with", FeedLines()[0]);

		// Sprinting (W with LeftShift) for 40 frames spends stamina, so its HUD text drops below
		// 100%.
		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.LeftShift, true);
		Frames(40);
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.LeftShift, false);
		Frames(1);
		Assert.NotEqual("100%", hud.stamina.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P23_ChatSaidOfflineEchoesInTheFeed()
	{
		StartMatch();
		UI_HUD hud = System_HUD.singleton.uiHud;
		// Offline, CHAT_SAY clears the input field and echoes the text as the only feed line, in
		// green.
		hud.field.text = "hello island";
		hud.CHAT_SAY();
		Assert.Equal("", hud.field.text);
		UI_FastNotif line = System_HUD.singleton.ui_fastKillNotifications.GetComponentsInChildren<UI_FastNotif>().Single();
		Assert.Equal("hello island", line.leftText.text);
		Assert.Equal(Color.green, line.leftText.color);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P24_SniperZoomSliderSetsTheScopeView()
	{
		StartMatch();
		// The HUD's zoom slider, its change event wired as its inspector holds it.
		GameObject sliderGo = System_HUD.singleton.uiHud.scope_zoom_slider;
		Slider slider = sliderGo.GetComponent<Slider>();
		// The slider starts at 20 before the sniper is drawn.
		slider.value = 20;
		SliderSniperZoom zoom = sliderGo.GetComponent<SliderSniperZoom>();
		slider.onValueChanged.AddListener(v => zoom.onValueChanged());

		// Twelve frames let the added sniper come into hand; right mouse then raises the scope.
		System_Inventory.singleton.addItem(ItemType.WP_Sniper, 5, false);
		Frames(12);
		Assert.Equal(ItemType.WP_Sniper, Me.getCurWeaponItemType());

		Press(KeyCode.Mouse1);
		Frames(40);
		Assert.True(sliderGo.activeSelf);
		// The readings fit a zoom of 60 divided by the view angle set by the slider: 60 / 20 gives
		// 3.0x here and 60 / 3 gives 20.0x below, and 60 is the angle once the scope is off.
		Assert.Equal("3.0x", zoom.txt.text);
		Assert.Equal(20f, Camera.main.fieldOfView, 1);

		// Below its floor of 3 the slider stops at 3: the strongest zoom.
		slider.value = 1;
		Frames(40);
		Assert.Equal("20.0x", zoom.txt.text);
		Assert.Equal(3f, Camera.main.fieldOfView, 1);

		// Right mouse again lowers the scope, hides the slider and returns the view to 60.
		Press(KeyCode.Mouse1);
		Frames(40);
		Assert.False(sliderGo.activeSelf);
		Assert.Equal(60f, Camera.main.fieldOfView, 1);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P25_CookerAndWaterPurifierFinishAfterThirtySeconds()
	{
		StartMatch();
		// Cooker and purifier are built bare, given only the named child objects whose visibility
		// the test reads; the frame after lets them start up.
		Cooker cooker = new GameObject("Cooker").AddComponent<Cooker>();
		new GameObject("Fire").transform.SetParent(cooker.transform);
		WaterPurifier purifier = new GameObject("WaterPurifier").AddComponent<WaterPurifier>();
		foreach (string part in new[] { "Fire", "mug_water_src", "mug_water_dst", "mug_body_dst" })
			new GameObject(part).transform.SetParent(purifier.transform);
		Frames(1);

		cooker.startCooking(ItemType.Potato, true);
		purifier.startPurifier(true);
		// Twenty steps of 1 here and eleven more below make 31, just past the thirty both need, so
		// at this point both are still busy.
		Frames(20, 1f);
		// Started again while busy: the running timer is kept; taken too early: nothing comes.
		purifier.startPurifier(true);
		purifier.OnClicked3DText();
		Assert.Equal(0, System_Inventory.singleton.getItemCount(ItemType.DrinkableWaterMug));
		Assert.Equal(CookerState.Cooking, cooker.state);
		Assert.True(cooker.transform.Find("Fire").gameObject.activeSelf);

		// A save taken now comes back with the time left.
		MemoryStream saved = new MemoryStream();
		// Written with about ten of the thirty seconds left, which is why the loaded cooker's
		// timeLeft must fall between 9 and 11.
		cooker.writeTo(new BinaryWriter(saved));
		Frames(11, 1f);
		Assert.Equal(CookerState.Ready, cooker.state);
		Assert.False(cooker.transform.Find("Fire").gameObject.activeSelf);
		Assert.Equal(WaterPurifierState.Ready, purifier.state);
		// Ready shows the filled cup, mug_water_dst, and the cooker's fire goes out.
		Assert.True(purifier.transform.Find("mug_water_dst").gameObject.activeSelf);

		// Taken when ready, the purifier gives one drinkable mug and returns to Empty.
		purifier.OnClicked3DText();
		Assert.Equal(1, System_Inventory.singleton.getItemCount(ItemType.DrinkableWaterMug));
		Assert.Equal(WaterPurifierState.Empty, purifier.state);

		Cooker loaded = new GameObject("Cooker2").AddComponent<Cooker>();
		new GameObject("Fire").transform.SetParent(loaded.transform);
		// The stream is rewound before reading, since writing left its position at the end.
		saved.Position = 0;
		loaded.readFrom(new BinaryReader(saved));
		Assert.Equal(CookerState.Cooking, loaded.state);
		Assert.InRange(loaded.timeLeft, 9f, 11f);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P26_StatsCountedAndUpgradesAppliedInTheMatch()
	{
		StartMatch();
		// At 1.2 ahead the bot stands within the player's punch; ten frames of held fire land it.
		CharacterAI bot = Bot(1.2f);
		Input.SetKey(KeyCode.Mouse0, true);
		Frames(10);
		Input.SetKey(KeyCode.Mouse0, false);
		// With no 9mm rounds left the player's punch (15) hits double.
		Assert.Equal(30, System_Main.GetStat(StatCode.TotalDamageInflicted));
		Assert.Equal(0, System_Main.GetStat(StatCode.TotalDamageTaken));

		Blast(bot.ch, Me);
		Assert.Equal(1, System_Main.GetStat(StatCode.Kills));
		Assert.Equal(1, System_Main.GetStat(StatCode.ExplodedEnemies));
		// 280 is the 30 from the punch plus the 250 a blast deals at its centre.
		Assert.Equal(280, System_Main.GetStat(StatCode.TotalDamageInflicted));

		// The upgrades window (U): a watched ad adds a health point to the running match; the next
		// ad is refused until its cooldown has passed.
		Press(KeyCode.U);
		UIUpgrades ups = System_Upgrades.singleton.uiUpgrades;
		Assert.True(ups.IsVisibile());
		// The extra-health upgrade is found by its key; the first click raises max health from 100
		// to 101.
		UIUpgradeItem health = ups.uiUpgradesList.First(i => i.key == "extrahealth");
		health.Clicked();
		Assert.Equal(101f, Me.maxHealthIncludingUpgrades);
		// The second click, inside the cooldown, leaves the upgrade at 1, shown as 1%.
		health.Clicked();
		Assert.Equal(1f, System_Upgrades.GetUpgradeValue("extrahealth"));
		Assert.Equal("1%", health.value.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void D1_VirtualDebugConsoleListsTheLogAndWritesLogFile()
	{
		StartMatch();
		// The console system is loaded by hand on top of the match; two frames let it build its
		// windows, the main one starting hidden.
		Core.LoadSystem(typeof(System_VirtualDebugConsole));
		Frames(2);
		VirtualDebugConsole console = Find<VirtualDebugConsole>();
		Assert.False(console.window.activeSelf);

		Debug.Log("zone closing");
		// The error opens the main window while the second stays hidden. The main list's first row
		// has the Log: prefix, the second list's first row is the error's bare text, and entries
		// are written to log.txt as logString=.
		Debug.LogError("bad weapon id");
		Assert.True(console.window.activeSelf);
		Assert.False(console.window2.activeSelf);
		Assert.Contains("Log: zone closing", console.content.GetChild(0).GetComponent<VirtualDebugConsoleItem>().txt.text);
		Assert.Equal("bad weapon id", console.content2.GetChild(0).GetComponent<VirtualDebugConsoleItem>().txt.text);
		Assert.Contains("logString=zone closing", File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt")));

		// togleshow2 shows the second window.
		console.togleshow2();
		Assert.True(console.window2.activeSelf);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void D1_TheDebugConsoleGoneWithItsSystemTakesNoMoreLog()
	{
		StartMatch();
		Core.LoadSystem(typeof(System_VirtualDebugConsole));
		Frames(2);
		Debug.Log("match");
		// Back in the menu the match's systems are unloaded.
		LoadScene("MainMenu");
		// Logged after the unload, this line must not reach log.txt, and no console is left in the
		// scene.
		Debug.Log("menu");
		Assert.Null(Find<VirtualDebugConsole>());
		Assert.DoesNotContain("logString=menu", File.ReadAllText(Path.Combine(Application.persistentDataPath, "log.txt")));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void D2_DebugTextOverlayShowsTheLinesOfEachFlush()
	{
		StartMatch();
		// Lines are fed before the overlay system exists; with nothing to show them no UI_DbgTxt
		// is made.
		DbgTxtSource source = new GameObject("NetGame").AddComponent<DbgTxtSource>();
		source.lines = new[] { "Last acked S2C 5", "FPS: 30" };
		Frames(2);
		Assert.Null(Find<UI_DbgTxt>());

		Core.LoadSystem(typeof(System_DbgTxt));
		Frames(3);
		UI_DbgTxt overlay = Find<UI_DbgTxt>();
		// Once loaded, the overlay joins each flushed line with a newline, including after the
		// last.
		Assert.Equal("Last acked S2C 5\nFPS: 30\n", overlay.txt_dbg.text);
		// Frames closer than 0.05 s to the last flush neither add nor show lines.
		source.lines = new[] { "too soon" };
		// Two frames of 0.02 add up to 0.04, under the 0.05 interval, so the old text stays. The
		// next two frames pass it, and only the new line shows, replacing the old ones.
		Frames(2, 0.02f);
		Assert.Equal("Last acked S2C 5\nFPS: 30\n", overlay.txt_dbg.text);
		Frames(2);
		Assert.Equal("too soon\n", overlay.txt_dbg.text);
		AssertNoScriptExceptions();
	}

	[Theory]
	[InlineData("OmahaMap")]
	[InlineData("TestForMiniGames")]
	[InlineData("TestVeh")]
	public void OtherMatchScenesStartCleanly(string scene)
	{
		// Each scene gets 300 frames to load and run; a settings singleton shows its systems came
		// up.
		LoadScene(scene, 300);
		Assert.NotNull(System_Settings.singleton);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ARocketFiredTooCloseExplodesWhereItStarts()
	{
		StartMatch();
		// Fired straight up from 50 units above the player; the test expects the rocket left at
		// its start with a die time already set.
		Vector3 start = Me.transform.position + Vector3.up * 50f;
		WeaponManager.Singleton.doRocketAttack(new Ray(start, Vector3.up), Me, true);
		Frames(1);
		Rocket rocket = Object.FindObjectsOfType<Rocket>().Single();
		Assert.Equal(start, rocket.transform.position);
		Assert.True(rocket.dieTime > 0f);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ASingle3DSoundIsGoneOnceItsClipHasPlayed()
	{
		Single3DSound sound = new GameObject("shot").AddComponent<Single3DSound>();
		// The clip is 44100 samples at 44100 Hz, one second long. The object must outlive ten
		// frames and be destroyed by twenty-five; == null uses Unity's equality, which is true for
		// a destroyed object.
		sound.clip = AudioClip.Create("shot", 44100, 1, 44100, false);
		Frames(10);
		Assert.NotNull(sound);
		Frames(15);
		Assert.True(sound == null);
	}

	[Fact]
	public void ABotWhoseNearerFoesDieTakesThePlayerAtItsNextLook()
	{
		StartMatch();
		CharacterAI bot = Bot(12f);
		// Movement is turned off so the bot stays put and only its choice of enemy changes.
		bot.setMovementDisabled(true);
		// Holding its ground, it turns to where it last saw a foe: at first the world's origin.
		Vector3 ahead = -bot.transform.position;
		ahead.y = 0f;
		ahead.Normalize();
		Vector3 side = Vector3.Cross(Vector3.up, ahead);
		PlayerCharacter.Singleton.transform.position = bot.transform.position + ahead * 12f;
		// Four bots stand nearer to it, off its line to the player; they die once it has seen them all.
		CharacterAI[] foes = new[] { -4f, -2f, 2f, 4f }.Select(x => System_AI.aiMgr.spawnAI(bot.transform.position + ahead * 4f + side * x, AITeam.None)).ToArray();
		Frames(1);
		foreach (CharacterAI foe in foes)
			foe.setMovementDisabled(true);
		// Waits up to 20 frames for the bot to pick any enemy; it must be one of the four nearer
		// bots, not the player.
		for (int i = 0; i < 20 && bot.enemy == null; i++)
			Frames(1);
		Assert.Contains(bot.enemy, foes.Select(f => f.ch));
		foreach (CharacterAI foe in foes)
			foe.ch.applyDamage_offline(null, 1000f, ItemType.Zone, foe.transform.position);
		Frames(24);
		Assert.Same(Me, bot.enemy);
		AssertNoScriptExceptions();
	}
}
