/*
 * Runs the first in-match jobs through an offline match in xUnit. Each test starts the Play scene,
 * mostly through StartMatch with a mode and map, feeds keys and clicks through the input stubs,
 * steps frames, and then reads HUD texts, notifications, windows, stats and character state.
 * Notices gathers every fast notification on screen and Bot picks the first AI-driven character;
 * both read the running match. Many checks depend on the order of steps inside a test, such as
 * letting a weapon come into hand before its ammo is read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The in-match jobs P1-P13 played from an offline match loaded as the host loads it: keys go
/// through System_InputAction, the results are read from the HUD, the windows and the stats.
/// </summary>
public class MatchTests : GameTest
{
	// The fast notifications the HUD shows right now.
	static string[] Notices()
	{
		// Takes every UI_FastNotif in the scene, so a notice from any source counts and the order
		// is not fixed.
		return Object.FindObjectsOfType<UI_FastNotif>().Select(n => n.leftText.text).ToArray();
	}

	[Fact]
	public void P1_MenuPlayBringsUpTheMatchOfTheChosenModeAndTheDefaultIsBaseBuilding()
	{
		LoadScene("MainMenu", 5);
		Content_Play play = Resources.FindObjectsOfTypeAll<Content_Play>()[0];
		System_MainMenu.singleton.ui_mainMenu.ChangeActiveContent(play);
		// Three bots on team A plus the player make the four characters counted. The mode left at
		// the dropdown's start is Deathmatch on Tabs1, which loads Play and Additive_Tabs1 in that
		// order.
		play.sliderTeamACount.value = 3;
		play.Play();
		Frames(5);

		Assert.Equal(new[] { "Play", "Additive_Tabs1" }, EngineHost.LoadedScenes.Where(s => s == "Play" || s == "Additive_Tabs1"));
		Assert.Equal(AIGameMode.Deathmatch, GameMode_Base.aiGameMode);
		Assert.Equal(4, Character.chars.Count);
		Assert.Equal("LocalPlayer", PlayerCharacter.Singleton.name);
		Assert.Equal(-5f, System_Water.getWaterLevel());
		Assert.NotNull(System_GameZone.gameZone);
		Assert.Contains("THIS IS DEATHMATCH - KILL EVERYONE!", Notices());
		Assert.True(Dialog_DialogFreeGun.Singleton.IsVisible());

		// The host's start: the statics' defaults, Base Building on the first island, no water nor zone.
		Scene_Play.requestedMapName = "FirstIsland";
		Scene_Play.prefs_singleplayer_gamemode_id = AIGameMode.BaseBuilding;
		// The statics are set by hand before loading Play, the way the host chooses map and mode;
		// the earlier match's Tabs1 scene is unloaded.
		LoadScene("Play", 5);
		Assert.Contains("Additive_FirstIsland", EngineHost.LoadedScenes);
		Assert.DoesNotContain("Additive_Tabs1", EngineHost.LoadedScenes);
		Assert.Null(System_Water.singleton);
		Assert.Null(System_GameZone.singleton);
		Assert.Contains("BUILD YOUR OWN BASE AND SURVIVE THE ENEMY ATTACKS!", Notices());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P2_KeysAndMouseMoveLookCrouchSprintAimAndAWindowPausesTheOfflineGame()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1", 2);
		Character ch = pc.ch;
		Vector3 start = pc.transform.position;

		Input.SetKey(KeyCode.W, true);
		Frames(10);
		Input.SetKey(KeyCode.W, false);
		Vector3 walked = pc.transform.position - start;
		// Ten frames of W must cover more than a unit.
		Assert.True(walked.magnitude > 1f, walked.ToString());

		float yaw = pc.transform.eulerAngles.y;
		// The axis is held for three frames, then reset to 0 so later frames stop turning.
		Input.SetAxis("Mouse X", 5f);
		Frames(3);
		Input.SetAxis("Mouse X", 0f);
		Assert.NotEqual(yaw, pc.transform.eulerAngles.y);

		// C crouches; sprinting with LeftShift and W then stands the player up.
		Press(KeyCode.C);
		Assert.True(ch.bCrouch);
		Input.SetKey(KeyCode.LeftShift, true);
		Input.SetKey(KeyCode.W, true);
		Frames(5);
		Assert.True(ch.isSprinting());
		Assert.False(ch.bCrouch);
		Input.SetKey(KeyCode.LeftShift, false);
		Input.SetKey(KeyCode.W, false);
		Frames(1);

		// A press and release of the right button turns aim on, and it stays on after the button
		// is up.
		Input.SetMouseButton(1, true);
		Frames(1);
		Input.SetMouseButton(1, false);
		Frames(1);
		Assert.True(pc.inp.bAim);

		// The inventory (I) frees the cursor and stops the offline game: W no longer walks.
		Press(KeyCode.I);
		Assert.True(System_UIItems.singleton.ui_inventory.isVisible);
		Assert.Equal(0f, System_Main.gameSpeed);
		Assert.True(Cursor.visible);
		start = pc.transform.position;
		Input.SetKey(KeyCode.W, true);
		Frames(5);
		Input.SetKey(KeyCode.W, false);
		// The position is exactly unchanged: at game speed 0 the walk makes no progress.
		Assert.Equal(start, pc.transform.position);
		AssertNoScriptExceptions();
	}

	static Character Bot()
	{
		// The first AI-driven character; First throws if the match has no bot.
		return Character.chars.First(c => c.myAI != null);
	}

	[Fact]
	public void P3_FistsKillABotIntoTheStatsAndAPistolFiresReloadsAndSwitches()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1", 1);
		UI_HUD hud = System_HUD.singleton.uiHud;
		Assert.Equal("-", hud.txt_ammo.text);

		Character bot = Bot();
		// Health 10 and a place one unit in front of the player put the bot within reach of his
		// punches.
		bot.health = 10;
		bot.myAI.setPosition(pc.transform.position + pc.transform.forward);
		Click(0, 8);
		Assert.False(bot.isAlive());
		Assert.Equal(1, pc.ch.kills);
		Assert.Equal(1, System_Main.GetStat(StatCode.Kills));
		// The player's nickname shows as UNKNOWN PLAYER and fists are named FISTS.
		Assert.Contains(Notices(), n => n.StartsWith("UNKNOWN PLAYER killed ") && n.EndsWith(" with FISTS"));
		Frames(20);
		Assert.Equal(CharWeaponState.NoWeapon, pc.ch.wpState);

		// The map's pistol: picked into the first weapon slot it comes out of the holster.
		System_Inventory.singleton.addItem(ItemType.WP_Makarov, 30, false);
		// Twelve frames let the pistol come out of the holster before its ammo is read.
		Frames(12);
		Assert.Equal(ItemType.WP_Makarov, pc.ch.getCurWeaponItemType());
		Assert.Equal("30/30", hud.txt_ammo.text);
		// R on a full magazine (30/30) starts no reload.
		Press(KeyCode.R);
		Assert.NotEqual(CharWeaponState.Reload, pc.ch.wpState);

		Click(0);
		Assert.Equal("29/30", hud.txt_ammo.text);
		// At 29/30 with no 9mm in the inventory the reload is refused with a notice.
		Press(KeyCode.R);
		Assert.NotEqual(CharWeaponState.Reload, pc.ch.wpState);
		Assert.Contains("CANT RELOAD BECAUSE HAS NO AMMO FOR THE WEAPON!", Notices());

		System_Inventory.singleton.addItem(ItemType.Ammo_9mm, 20, false);
		// With 20 rounds in the inventory R starts a reload that ends within 21 frames and fills
		// the one missing round: 20 - 1 leaves 19.
		Press(KeyCode.R);
		Assert.Equal(CharWeaponState.Reload, pc.ch.wpState);
		Frames(21);
		Assert.Equal(CharWeaponState.Idle, pc.ch.wpState);
		Assert.Equal("30/30", hud.txt_ammo.text);
		Assert.Equal(19, System_Inventory.singleton.getItemCount(ItemType.Ammo_9mm));

		// Q holsters: the ammo text shows - at once and the weapon is gone after 11 frames; E
		// brings the pistol back.
		Press(KeyCode.Q);
		Assert.Equal("-", hud.txt_ammo.text);
		Frames(11);
		Assert.Null(pc.ch.curWeapon);
		Press(KeyCode.E);
		Frames(11);
		Assert.Equal(ItemType.WP_Makarov, pc.ch.getCurWeaponItemType());
		AssertNoScriptExceptions();
	}
	[Fact]
	public void P4_PillsFromTheConsumableSlotHealAndAnEmptySlotIsSaid()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1", 2);
		// F with nothing in the consumable slot only shows a notice.
		Press(KeyCode.F);
		Assert.Contains("YOUR EQUIPMENT CONSUMABLE SLOT IS EMPTY!", Notices());

		// 50 zone damage with no owner; the HUD shows health as a whole-number percentage.
		pc.ch.applyDamage_offline(null, 50, ItemType.Zone, pc.transform.position);
		int hurt = (int)pc.ch.health;
		Assert.Equal(hurt + "%", System_HUD.singleton.uiHud.hp.text);
		System_Inventory.singleton.addItem(ItemType.Pills, 1, false);
		// Pills heal 20 and are used up.
		Press(KeyCode.F);
		Assert.Equal(hurt + 20 + "%", System_HUD.singleton.uiHud.hp.text);
		Assert.Contains("YOU HAVE USED CONSUMABLE (PILLS)", Notices());
		Assert.Equal(0, System_Inventory.singleton.getItemCount(ItemType.Pills));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P5_UseOpensAndClosesADoorInReachButNotOneThatIsMoving()
	{
		// The island's door by the spawn: the player steps up to it.
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "FirstIsland", 2);
		Door door = Find<Door>();
		GameObject go = door.gameObject;
		// One unit back from the door puts the player within reach; the frame after lets the move
		// take effect.
		pc.transform.position = go.transform.position + Vector3.back;
		Frames(1);

		// The first Use starts the door opening; the second, while it still swings, is ignored, so
		// after 30 frames it stands open at 90 degrees. The third Use closes it within 50 frames.
		Press(KeyCode.Tab);
		Assert.False(door.isClosed());
		Press(KeyCode.Tab);
		Frames(30);
		Assert.Equal(90f, go.transform.localEulerAngles.y, 1);
		Press(KeyCode.Tab);
		Frames(50);
		Assert.True(door.isClosed());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P6_ItemWindowsOpenByTheirKeysPauseTheGameAndCloseBackToPlay()
	{
		StartMatch(AIGameMode.Deathmatch, "Tabs1", 2);
		System_UIItems ui = System_UIItems.singleton;
		// Each key paired with the window it opens: inventory, crafting, extras, animations and
		// trade.
		var windows = new (KeyCode, UI_ItemsPanelBase)[] { (KeyCode.I, ui.ui_inventory), (KeyCode.N, ui.ui_crafting), (KeyCode.H, ui.ui_extras), (KeyCode.K, ui.ui_anims), (KeyCode.T, ui.ui_trade) };
		foreach (var (key, window) in windows)
		{
			Press(key);
			Assert.True(window.isVisible, key.ToString());
			// Every window stops the game and frees the cursor; hiding it and one frame later
			// restore speed 1 and the locked cursor.
			Assert.Equal(0f, System_Main.gameSpeed);
			Assert.Equal(CursorLockMode.None, Cursor.lockState);
			window.Hide();
			Frames(1);
			Assert.Equal(1f, System_Main.gameSpeed);
			Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		}
		// The trade window, opened by T with no box near, is titled Air Drop.
		Assert.Equal("Air Drop", ui.ui_trade.txt_traderName.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P7_ExtrasBoughtWithGoldGiveTheirItemsAndTooDearOnesAreRefused()
	{
		StartMatch(AIGameMode.Deathmatch, "Tabs1", 2);
		// 30 gold buys the 10-gold AKM, leaving 20, but not the 100-gold support call.
		System_Gold.GiveGold(30);
		Press(KeyCode.H);
		Transform rows = System_UIItems.singleton.ui_extras.contentTransform;
		// Finds an extras row by the exact text of its label; null when no row matches.
		Button Row(string label)
		{
			foreach (Transform row in rows)
			{
				if (row.GetComponentInChildren<Text>().text == label)
					return row.GetComponent<Button>();
			}
			return null;
		}

		Row("Get AKM (10 gold)").onClick.Invoke();
		Assert.Equal(ItemType.WP_Ak47, System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1).type);
		Assert.Equal(20, System_Gold.GetGold());

		int chars = Character.chars.Count;
		Row("Call Girlfriend for Support (100 gold)").onClick.Invoke();
		// Refused: gold stays at 20 and no character is added.
		Assert.Equal(20, System_Gold.GetGold());
		Assert.Equal(chars, Character.chars.Count);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P8_FreeGunDialogGivesAGunForAnAdRefusesWithoutGoldAndIsSkippedAfterwardsOrWithTheFullVersion()
	{
		Scene_Play.requestedMapName = "Tabs1";
		Scene_Play.prefs_singleplayer_gamemode_id = AIGameMode.Deathmatch;
		LoadScene("Play", 5);
		Dialog_DialogFreeGun dialog = Dialog_DialogFreeGun.Singleton;
		Assert.True(dialog.IsVisible());

		// Without gold, the gold answer leaves the dialog open; the ad answer closes it, and 12
		// frames later a weapon and at least 60 rounds of 9mm are in the inventory.
		dialog.Response_Yes_forGold();
		Assert.True(dialog.IsVisible());
		dialog.Response_Yes();
		Frames(12);
		Assert.False(dialog.IsVisible());
		Assert.NotNull(System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1));
		Assert.True(System_Inventory.singleton.getItemCount(ItemType.Ammo_9mm) >= 60);

		// The next offer within 360 s hands the gun over at once.
		System_Inventory.singleton.deleteAllIventorySlots();
		System_HUD.singleton.uiHud.WaitAndShowDialogFreeGunAfterWhile();
		Frames(15);
		Assert.False(dialog.IsVisible());
		Assert.NotNull(System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1));

		// With full_ver set, a new match skips the dialog yet still hands over a weapon.
		PlayerPrefs.SetInt("full_ver", 1);
		LoadScene("Play", 15);
		Assert.False(Dialog_DialogFreeGun.Singleton.IsVisible());
		Assert.NotNull(System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P9_P10_HammerAndWrenchShowTheirPiecesWhichArePickedAndNothingIsPlacedWhereNoSpotIsAimed()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.BaseBuilding, "BuildingFlat", 0);
		UI_HUD hud = System_HUD.singleton.uiHud;
		System_Inventory.singleton.addItem(ItemType.Hammer, 1, false);
		// Thirteen frames let the hammer come into hand and turn on building mode at the first
		// piece, Floor.
		Frames(13);
		Assert.True(pc.isBuildingModeActive());
		Assert.Equal("Floor (1/4)", hud.buildableWindowTitle.text);
		Press(KeyCode.RightArrow);
		Assert.Equal("Wall (2/4)", hud.buildableWindowTitle.text);
		// Left from Wall (2/4) goes to Floor (1/4), then wraps round to Pillar (4/4).
		Press(KeyCode.LeftArrow);
		Press(KeyCode.LeftArrow);
		Assert.Equal("Pillar (4/4)", hud.buildableWindowTitle.text);
		// R sets the chosen rotation to index 1.
		Press(KeyCode.R);
		Assert.Equal(1, BuildSystem.Singleton.chosenRotIndex);

		// Nothing aimed at (no ground in sight): the hammer's click builds nothing and costs nothing.
		System_Inventory.singleton.addItem(ItemType.Plank, 50, false);
		Click(0);
		Assert.Empty(BuildSystem.Singleton.build);
		Assert.Equal(50, System_Inventory.singleton.getItemCount(ItemType.Plank));

		// The next-weapon key takes the wrench in hand in place of the hammer.
		System_Inventory.singleton.addItem(ItemType.WP_Wrench, 1, false);
		// E brings out the wrench; 30 frames let it turn on constructing mode with its own list of
		// two pieces.
		Press(KeyCode.E);
		Frames(30);
		Assert.True(pc.isConstructingModeActive());
		Assert.Equal("WP Turret 1 (1/2)", hud.buildableWindowTitle.text);
		ConstructingSystem.Singleton.selectedNextBuildable();
		Assert.Equal("Jeep (2/2)", hud.buildableWindowTitle.text);
		// With nothing aimed at, the wrench's click constructs nothing either.
		Click(0);
		Assert.Empty(Object.FindObjectsOfType<Constructable>());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P12_AnAirDropFliesInAndDropsABoxToOpenAndParatroopersComeForThePlayer()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1", 0);
		// Thirty steps of 1 bring the airdrop notice and its plane; twenty more and the box has
		// come down at the plane's target x.
		Frames(30, 1f);
		Assert.Contains("AIRDROP IS ON THE WAY!", Notices());
		AirDropPlane plane = Find<AirDropPlane>();
		Assert.NotNull(plane);
		Frames(20, 1f);
		AirDropBox box = Find<AirDropBox>();
		Assert.Equal(plane.target.x, box.transform.position.x, 1);
		// Its drag holds it to a few metres a second on the way down from the plane's height.
		for (int i = 0; i < 100 && box.chute.transform.parent != null; i++)
			Frames(1, 0.4f);
		Assert.True(box.chute.transform.parent == null);

		// Standing at the box, Use opens it in the trade window.
		pc.transform.position = box.transform.position;
		Press(KeyCode.Tab);
		UI_Trading trade = System_UIItems.singleton.ui_trade;
		Assert.True(trade.isVisible);
		Assert.Equal("Air Drop", trade.txt_traderName.text);

		// It holds a gun of the round and its ammo; the gun taken goes to the first weapon slot.
		UI_ItemBox[] loot = trade.contentTrader.GetComponentsInChildren<UI_ItemBox>();
		Assert.Equal(2, loot.Length);
		Assert.Equal(WeaponManager.Singleton.getAmmoTypeForItemType(loot[0].itemType), loot[1].itemType);
		// Clicking the gun's box takes it.
		loot[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(loot[0].itemType, System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1).type);

		// A fresh ParachutesAttack match starts with only the player; within thirty steps red
		// paratroopers are in the air and the HUD shows stage 1.
		pc = StartMatch(AIGameMode.ParachutesAttack, "FirstIsland", 0);
		Assert.Single(Character.chars);
		Frames(30, 1f);
		Assert.Contains(Character.chars, c => c.team == AITeam.Reds && c.isParachuting());
		Assert.StartsWith("STAGE 1 ", System_HUD.singleton.uiHud.txt_playerCountTitle.text);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void P13_TheZoneShrinksAndHurtsOutside()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1");
		GameZone zone = System_GameZone.gameZone;
		// Forty steps of 0.25 leave the zone's radius between 270 and 290.
		Frames(40, 0.25f);
		Assert.InRange(zone.radius, 270f, 290f);

		Assert.Equal(100, pc.ch.health);
		// 400 units from the centre is outside even a 290 radius; 100 steps of 0.25 there cost 20
		// to 40 health.
		pc.transform.position = zone.transform.position + Vector3.right * 400f;
		Frames(100, 0.25f);
		Assert.InRange(pc.ch.health, 60, 80);

		AssertNoScriptExceptions();
	}

	[Fact]
	public void P13_DropoutHasNoZoneAndThePlayerWhoWalksOffTheBoardIsHitByItsKillPlaneAndDies()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.DropOutGame, "Dropout");
		Assert.Null(System_GameZone.gameZone);

		// The board is 37 m wide: walking ahead takes him off its edge. He falls past the plane at
		// -5, which hits him before the water at -10, and dies.
		Input.SetKey(KeyCode.W, true);
		// W is held until the first damage, up to 800 frames; he must then be between the water at
		// -10 and the kill plane at -5.
		for (int i = 0; i < 800 && pc.ch.health == 100f; i++)
			Frames(1);
		Input.SetKey(KeyCode.W, false);
		Assert.InRange(pc.transform.position.y, -10f, -5f);
		// Up to 100 more frames for the death, which opens the player summary and counts one
		// death.
		for (int i = 0; i < 100 && pc.ch.isAlive(); i++)
			Frames(1);
		Assert.False(pc.ch.isAlive());
		Assert.True(System_GameSummary.singleton.ui_playerSummary.isVisible);
		Assert.Equal(1, System_Main.GetStat(StatCode.Deaths));
		AssertNoScriptExceptions();
	}
}
