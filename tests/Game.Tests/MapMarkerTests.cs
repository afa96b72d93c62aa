using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapMarkerTests : GameTest
{
	static string SummaryTitle()
	{
		return System_GameSummary.singleton.ui_gameSummary.txt_title.text;
	}

	[Fact]
	public void PlayerAndBotsStartInsideTheMapsParachutingZone()
	{
		LoadMatch(AIGameMode.Deathmatch, "FirstIsland", 3, 0, () =>
		{
			GameObject zone = new GameObject("ParaZone");
			zone.transform.position = new Vector3(300, 500, -200);
			zone.transform.localScale = new Vector3(100, 40, 100);
			zone.AddComponent<ParachutingSpawnZone>();
		});

		Assert.Equal(4, Character.chars.Count);
		foreach (Character c in Character.chars)
		{
			Vector3 p = c.transform.position;
			// A bot glides 15 units/s from its first frame (toward its landing spot, not yet chosen).
			float glide = c.myPC != null ? 0f : 0.75f;
			Assert.InRange(p.x, 250f - glide, 350f + glide);
			Assert.InRange(p.z, -250f - glide, -150f + glide);
			// Bots start up to 300 below the zone so they don't land together.
			Assert.InRange(p.y, c.myPC != null ? 470f : 170f, 520f);
		}
		Assert.NotEqual(Character.chars[1].transform.position, Character.chars[2].transform.position);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void PlayerAndBotsStartOnTheGroundInsideTheZone()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.Deathmatch, "UK_Dust", 3);
		// The player drops from above the map's spawn zone.
		Frames(60);
		GameZone zone = System_GameZone.gameZone;
		Assert.Equal(4, Character.chars.Count);
		foreach (Character c in Character.chars)
		{
			Assert.Equal(28f, c.transform.position.y, 1);
			Assert.True(Vector3.Distance(c.transform.position, zone.transform.position) < zone.radius - 100f);
		}
		Assert.True(pc.ch.bOnGround);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void TankAttackIsWonByWalkingToEveryFlag()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.TankAttack, "TankLand");
		UI_HUD hud = System_HUD.singleton.uiHud;
		Assert.Contains("0/3 FLAGS", hud.txt_playerCountTitle.text);

		// The flags lie in a row toward the Blues' base, whose tank would stop a walk along all of it:
		// the player is brought 12 m short of each flag in turn and walks to it.
		int taken = 0;
		foreach (FlagOneTimeCapture flag in FlagOneTimeCapture.all.OrderBy(f => f.transform.position.x).ToList())
		{
			pc.transform.position = flag.transform.position + Vector3.left * 12f;
			Input.SetKey(KeyCode.D, true);
			for (int i = 0; i < 50 && FlagOneTimeCapture.getTriggeredCount() == taken; i++)
				Frames(1, 0.1f);
			Input.SetKey(KeyCode.D, false);
			Assert.Contains(++taken + "/3 FLAGS", hud.txt_playerCountTitle.text);
		}
		Frames(170); // no round ends in its first 5 s
		Assert.StartsWith("ROUND FINISHED", SummaryTitle());
		AssertNoScriptExceptions();
	}

	[Fact]
	public void AttackerWhoEntersEveryBunkerWinsDefendBeach()
	{
		// A teammate and no defender: the defenders would hold the bunkers against him.
		LoadMatch(AIGameMode.DefendBeach, "UgandaBeach", 1, 0);
		PlayerCharacter pc = PlayerCharacter.Singleton;
		Assert.Equal(AITeam.Reds, pc.ch.team);
		// The map's bunkers, which the player walks into: the engine tells him of each one.
		List<Transform> bunkers = TriggerTargetZone.all.Select(t => t.transform).ToList();
		DeclineFreeGun();
		Frames(110);
		Vector3 start = pc.transform.position;

		foreach (Transform bunker in new[] { bunkers[0], null, bunkers[0], bunkers[1] })
		{
			pc.transform.position = bunker != null ? bunker.position : start;
			Frames(2);
		}
		Assert.Contains("2/3 BUNKERS", System_HUD.singleton.uiHud.txt_playerCountTitle.text);
		Frames(70);
		Assert.False(System_GameSummary.singleton.ui_gameSummary.isVisible);

		pc.transform.position = bunkers[2].position;
		Frames(2);
		Assert.Contains("3/3 BUNKERS", System_HUD.singleton.uiHud.txt_playerCountTitle.text);
		Frames(70);
		Assert.Equal("ROUND FINISHED - ATTACKERS WON", SummaryTitle());
	}

	[Fact]
	public void DropOutBoardsTilesFallWithThePlayerOnHisUntilTheRoundEnds()
	{
		LoadMatch(AIGameMode.DropOutGame, "Dropout", 0, 0);
		DeclineFreeGun();

		Transform board = GameObject.Find("PlatformsParentDropOut").transform;
		Assert.Equal(256, board.childCount);
		Assert.Equal(256, TileThink.getRemainingTiles());
		float minX = float.MaxValue, maxX = float.MinValue;
		foreach (Transform tile in board)
		{
			Assert.True(tile.GetComponent<Rigidbody>().isKinematic);
			minX = Mathf.Min(minX, tile.position.x);
			maxX = Mathf.Max(maxX, tile.position.x);
		}
		// 16 tiles of 2.25 with 0.05 between them, centred on the map.
		Assert.Equal(15 * 2.3f, maxX - minX, 3);
		Assert.Equal(0f, minX + maxX, 3);

		// The player stands on his tile until it falls: it leaves the board and he falls with it.
		Transform player = PlayerCharacter.Singleton.transform;
		TileThink his = board.Cast<Transform>().OrderBy(t => new Vector3(t.position.x - player.position.x, 0f, t.position.z - player.position.z).sqrMagnitude).First().GetComponent<TileThink>();
		Assert.InRange(player.position.y, 0f, 1f);
		int frames = 0;
		for (; frames < 170 && TileThink.activeTiles.Contains(his); frames++)
			Frames(1, 0.5f);
		Frames(2, 0.5f);
		Assert.True(his.transform.position.y < -1f, his.transform.position.ToString());
		Assert.True(player.position.y < -1f, player.position.ToString());

		// Every tile falls within 84 s; the next round would load 10 s after the summary.
		Frames(174 - frames, 0.5f);
		Assert.True(TileThink.getRemainingTiles() <= 1);
		Assert.Equal("ROUND FINISHED - YOU LOST!", SummaryTitle());
	}

	[Fact]
	public void TheMazesCharactersStartApartAndTheBotsHurtThePlayer()
	{
		PlayerCharacter pc = StartMatch(AIGameMode.MazeGame, "Maze", 3);
		Assert.Equal(4, Character.chars.Count);
		foreach (Character a in Character.chars)
			foreach (Character b in Character.chars)
				Assert.True(a == b || Vector3.Distance(a.transform.position, b.transform.position) >= 3f);
		for (int i = 0; i < 60 && pc.ch.health >= 100f; i++)
			Frames(1, 0.5f);
		Assert.True(pc.ch.health < 100f);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void TheDefendersStartAtTheirCampSpotsAndTheAttackersHeadForTheBunkers()
	{
		StartMatch(AIGameMode.DefendBeach, "Frontline", 2, 2);
		List<Character> blues = Character.chars.Where(c => c.myAI != null && c.team == AITeam.Blues).ToList();
		List<Character> reds = Character.chars.Where(c => c.myAI != null && c.team == AITeam.Reds).ToList();
		Assert.Equal(2, blues.Count);
		Assert.All(blues, c => Assert.Contains(AI_CampSpot.allCampSpots, s => s.team == AITeam.Blues
			&& Vector3.Distance(s.transform.position, c.transform.position) < 3f));
		System.Func<float> redsToBunkers = () => reds.Sum(c => TriggerTargetZone.all.Min(t => Vector3.Distance(t.transform.position, c.transform.position)));
		float before = redsToBunkers();
		Frames(20, 0.5f);
		Assert.True(redsToBunkers() < before - 5f);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ABotWithNoEnemyInSightWalksToARandomTarget()
	{
		StartMatch(AIGameMode.AllVsPlayer, "FirstIsland", 3);
		bool wandering = false;
		for (int i = 0; i < 60 && !wandering; i++)
		{
			Frames(1, 0.5f);
			wandering = Character.chars.Any(c => c.myAI != null && c.myAI.currentTask == AITask.GoToRandomTarget);
		}
		Assert.True(wandering);
		AssertNoScriptExceptions();
	}

	[Fact]
	public void TheRespawnZonesPointsLieJustAboveItOnAMapAboveSeaLevel()
	{
		LoadMatch(AIGameMode.Deathmatch, "UK_Dust", 0, 0);
		// The zone lies on the map's ground at 28; its points are 2 above it.
		Assert.Equal(30f, RespawnZone.getRandomSpawnPoint_Any().y, 3);
	}

	[Fact]
	public void ADefenderSentOffItsCampSpotFreesIt()
	{
		StartMatch(AIGameMode.DefendBeach, "Frontline", 0, 2);
		CharacterAI ai = Character.chars.First(c => c.myAI != null).myAI;
		Assert.Same(ai, ai.target_campSpot.owner);
		ai.setMovementDisabled(false);
		Frames(2);
		Assert.Equal(AITask.GoToCampSpot, ai.currentTask);
		Assert.All(AI_CampSpot.allCampSpots, s => Assert.True(s.owner == null || s.owner.target_campSpot == s));
		AssertNoScriptExceptions();
	}

	[Fact]
	public void ADefenderOnItsWayToACampSpotChasesAnEnemyNearerThanTheSpot()
	{
		StartMatch(AIGameMode.DefendBeach, "Frontline", 0, 2);
		CharacterAI ai = Character.chars.First(c => c.myAI != null).myAI;
		ai.setMovementDisabled(false);
		Frames(1);
		Assert.True(Vector3.Distance(ai.transform.position, ai.target_campSpot.transform.position) > 6f);
		PlayerCharacter.Singleton.transform.position = ai.transform.position + ai.transform.forward * 5f;
		for (int i = 0; i < 40 && ai.currentTask == AITask.GoToCampSpot; i++)
			Frames(1);
		Assert.Equal(AITask.ChaseAndAttackEnemy, ai.currentTask);
		AssertNoScriptExceptions();
	}
}
