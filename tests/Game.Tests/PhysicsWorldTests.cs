using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The world the game's rays and movement meet: shots hit the characters' hitboxes, the hammer
/// aims at the ground, and each map's ground holds the player above its water.
/// </summary>
public class PhysicsWorldTests : GameTest
{
	static Ray Crosshair()
	{
		return Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.5f));
	}

	[Fact]
	public void W1_APistolShotKillsTheBotOnTheCrosshairWhoseGunFallsToTheGroundAndAShotAtTheSkyHitsNobody()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1");
		System_Inventory.singleton.addItem(ItemType.WP_Makarov, 30, false);
		Frames(12);

		// A bot with a pistol holds its ground where the crosshair, turned down, meets it a metre up.
		Look(-20f);
		Ray r = Crosshair();
		Vector3 p = r.GetPoint((r.origin.y - 1f) / -r.direction.y);
		Character bot = System_AI.aiMgr.spawnAI(new Vector3(p.x, 0f, p.z), AITeam.None, ItemType.WP_Makarov).ch;
		bot.myAI.setMovementDisabled(true);
		Frames(20);
		ItemType botGun = bot.getCurWeaponItemType();
		Look(40f);
		Click();
		Assert.Equal("29/30", System_HUD.singleton.uiHud.txt_ammo.text);
		Assert.Equal(100f, bot.health);

		Look(-40f);
		Frames(10);
		Click();
		Assert.True(bot.health < 100f);
		for (int i = 0; i < 20 && bot.isAlive(); i++)
		{
			Frames(5);
			Click();
		}
		Assert.False(bot.isAlive());
		Assert.Equal(1, pc.ch.kills);
		// Its gun drops from its eyes and falls to rest on Tabs1's ground at 0 (a second later the
		// rested pickup loses its collider).
		Frames(10);
		ItemPickup gun = Object.FindObjectsOfType<ItemPickup>().OrderBy(i => Vector3.Distance(i.transform.position, bot.transform.position)).First();
		Assert.Equal(botGun, gun.itemType);
		Assert.Equal(0f, gun.GetComponent<Collider>().bounds.min.y, 3);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void W2_ABotThatSeesThePlayerHurtsHimWithItsGun()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "Tabs1", 1);
		Character bot = Character.chars.First(c => c.myAI != null);
		bot.myAI.setPosition(pc.transform.position - pc.transform.forward * 4f);
		// It raises its gun once it sees the player, then turns the gun's muzzle on him and fires.
		Frames(40);
		Assert.True(pc.ch.health < 100f);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void W3_TheHammerPlacesAFloorOnTheAimedGroundCell()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.BaseBuilding, "FirstIsland");
		System_Inventory.singleton.addItem(ItemType.Hammer, 1, false);
		System_Inventory.singleton.addItem(ItemType.Plank, 10, false);
		Frames(12);
		Look(-20f);
		Click();

		// The island's ground is at 17: the cell is where the crosshair meets it, on the 2-unit grid
		// at the level of 4 units nearest to it.
		Ray r = Crosshair();
		Vector3 aimed = r.GetPoint((r.origin.y - 17f) / -r.direction.y);
		Buildable floor = Assert.Single(BuildSystem.Singleton.build);
		Assert.Equal(new Vector3(Mathf.RoundToInt(aimed.x / 2f) * 2f, 16f, Mathf.RoundToInt(aimed.z / 2f) * 2f), floor.transform.position);
		AssertNoScriptExceptions();
	}

	[Theory]
	[InlineData(AIGameMode.Deathmatch, "FirstIsland", 17f)]
	[InlineData(AIGameMode.Arena, "Arena", 28f)]
	public void W4_ThePlayerStandsOnTheMapsGroundAboveItsWaterAfterSpawning(AIGameMode mode, string map, float ground)
	{
		PlayerCharacter pc = StartMatch(mode, map);
		Frames(5);
		Assert.Equal(ground, pc.transform.position.y, 1);
		Assert.True(pc.ch.bOnGround);
		Assert.True(pc.ch.distToWater > 0f);
		AssertNoScriptExceptions();
	}
}
