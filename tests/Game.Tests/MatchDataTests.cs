using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Matches started from the menu's Play with nothing added: the weapons, pickups, vehicles, pieces
/// and places they use come from the scene list.
/// </summary>
public class MatchDataTests : GameTest
{
	// The menu's Play panel set to a mode, on the mode's first map or the one given.
	static void PlayFromMenu(AIGameMode mode, int map = 0)
	{
		LoadScene("MainMenu");
		Content_Play play = Resources.FindObjectsOfTypeAll<Content_Play>()[0];
		System_MainMenu.singleton.ui_mainMenu.ChangeActiveContent(play);
		play.dropdownGamemode.value = (int)mode;
		play.RefreshTeams();
		play.RefreshMap();
		play.dropdownMap.value = map;
		UnityEngine.Random.InitState(7);
		play.Play();
		Frames(3);
	}

	[Fact]
	public void DeathmatchFromTheMenuSpawnsThePlayerAmongTheItemsOnTheGround()
	{
		PlayFromMenu(AIGameMode.Deathmatch);
		DeclineFreeGun();
		Assert.True(PlayerCharacter.Singleton.ch.isAlive());
		Assert.True(System_GameZone.isWithinGameZone(PlayerCharacter.Singleton.transform.position));
		// The round lays out 30 to 60 items in the zone, about half of them guns of the weapon list
		// (worn helmets are pickups switched off).
		ItemPickup[] items = Object.FindObjectsOfType<ItemPickup>().Where(i => i.enabled).ToArray();
		Assert.True(items.Length >= 30, items.Length.ToString());
		Assert.All(items, i => Assert.True(System_GameZone.isWithinGameZone(i.transform.position)));
		Assert.Contains(items, i => WeaponManager.Singleton.getWeaponDefForItemType(i.itemType) != null);
		AssertNoScriptExceptions();
	}

	[Theory]
	[InlineData(AIGameMode.Deathmatch)]
	[InlineData(AIGameMode.AllVsPlayer)]
	[InlineData(AIGameMode.TeamDeathMatch)]
	[InlineData(AIGameMode.Zombie1vsAll)]
	[InlineData(AIGameMode.ZombieTDM)]
	[InlineData(AIGameMode.DefendBeach)]
	[InlineData(AIGameMode.MazeGame)]
	[InlineData(AIGameMode.DropOutGame)]
	[InlineData(AIGameMode.TankAttack)]
	[InlineData(AIGameMode.Arena)]
	[InlineData(AIGameMode.ParachutesAttack)]
	[InlineData(AIGameMode.SnipersAllVsPlayer)]
	public void EachModeOfTheMenuRunsHalfAMinute(AIGameMode mode)
	{
		PlayFromMenu(mode);
		Assert.Equal(mode, GameMode_Base.aiGameMode);
		Assert.True(PlayerCharacter.Singleton.ch.isAlive());
		DeclineFreeGun();
		Frames(600);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void OnTankLandThePlayerWalksToHisTankAndDrivesItForwardAndTurnsIt()
	{
		PlayFromMenu(AIGameMode.TankAttack, 2);
		Assert.Equal("TankLand", Scene_Play.requestedMapName);
		DeclineFreeGun();
		Character ch = PlayerCharacter.Singleton.ch;
		Vehicle tank = Vehicle.allVehs.Single(v => v.vehAI == null);

		Input.SetKey(KeyCode.W, true);
		for (int i = 0; i < 100 && Vector3.Distance(ch.transform.position, tank.transform.position) > 2.5f; i++)
			Frames(1);
		Input.SetKey(KeyCode.W, false);
		Press(KeyCode.Tab);
		Assert.Same(tank, ch.currentVehicle);

		// W drives it forward, A then turns it left as it rolls.
		Vector2 drive = DriveAndTurn(tank, KeyCode.A);
		Assert.True(drive.x > 2f && drive.y < -10f, drive.ToString());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void TheHammerPlacesAWallForItsPlanksAndRefusesItWithout()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.BaseBuilding, "FirstIsland");
		System_Inventory.singleton.addItem(ItemType.Hammer, 1, false);
		Frames(12);
		Press(KeyCode.RightArrow);
		Assert.Equal("Wall (2/4)", System_HUD.singleton.uiHud.buildableWindowTitle.text);
		// Looking down at the ground in front.
		Look(-20f);

		Click();
		Assert.Empty(BuildSystem.Singleton.build);

		// The wall's 10 planks, once the hammer's swing is over.
		System_Inventory.singleton.addItem(ItemType.Plank, 15, false);
		Frames(20);
		Click();
		Buildable wall = Assert.Single(BuildSystem.Singleton.build);
		Assert.Equal(BuildableType.Wall, wall.type);
		Assert.Equal(5, System_Inventory.singleton.getItemCount(ItemType.Plank));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void APistolPickedUpIsReadyASecondLaterAndAnUnarmedBotPunchesThePlayer()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "FirstIsland");
		// The round lays its items out in piles at the map's random targets. At a pile whose only
		// guns are pistols, Use takes one item a press until a pistol is in hand: it is raised in
		// half a second.
		ItemPickup[] items = Object.FindObjectsOfType<ItemPickup>().Where(i => i.enabled).ToArray();
		System.Func<ItemPickup, WeaponClass?> gunClass = i => WeaponManager.Singleton.getWeaponDefForItemType(i.itemType)?.weaponClass;
		ItemPickup pistol = items.First(i => gunClass(i) == WeaponClass.WP_Pistol && items.All(o =>
			Vector3.Distance(o.transform.position, i.transform.position) > 1f || gunClass(o) == null || gunClass(o) == WeaponClass.WP_Pistol));
		pc.transform.position = pistol.transform.position;
		Frames(1);
		for (int i = 0; i < 10 && pc.ch.wpState == CharWeaponState.NoWeapon; i++)
			Press(KeyCode.Tab);
		Assert.Equal(CharWeaponState.Raise, pc.ch.wpState);
		Frames(20);
		Assert.Equal(WeaponClass.WP_Pistol, WeaponManager.Singleton.getWeaponDefForItemType(pc.ch.getCurWeaponItemType()).weaponClass);
		// A zombie carries no weapon: shot by the player just in front of him, it punches him, and
		// again once its punch has played.
		System_AI.aiMgr.spawnAI(pc.transform.position + pc.transform.forward * 2f, AITeam.Zombies);
		InventorySlot slot = System_Inventory.singleton.getInventorySlotOfSlotType(SlotType.Weapon1);
		int rounds = slot.count;
		Click();
		Assert.Equal(rounds - 1, slot.count);
		Frames(20);
		float health = pc.ch.health;
		Assert.True(health < 100f);
		Frames(20);
		Assert.True(pc.ch.health < health);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void RestoringTheColourOfAPlacedDoorWithoutABuildMenuPrefabLeavesItAsItIs()
	{
		StartMatch(AIGameMode.BaseBuilding, "FirstIsland");
		GameObject door = Object.Instantiate(BuildSystem.Singleton.prefab_door);
		BuildSystem.Singleton.restoreObjectColor(door);
		Assert.Null(BuildSystem.Singleton.findPrefabFor(door));
	}
}
