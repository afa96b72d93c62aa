/*
 * Runs offline single-player rounds. Each frame, Update works only while NetGame is offline: it
 * shrinks the zone, counts down to airdrops, then runs the logic for the current mode (arena
 * waves, paratrooper attacks, timed respawn waves). setupAIGame must run first: it reads the
 * Scene_Play prefs, spawns bots, scatters items, records team start counts and builds the NavMesh
 * walk filters. refreshPlayerCounts writes the HUD text and, once checkEndGameCondition holds,
 * schedules finishRoundAndShowSummary. Much of the state is static (timers, winningTeam, start
 * counts), and arenaWaveCounter with arenaRestTimeLeft is shared by the Arena, BaseBuilding and
 * ParachutesAttack modes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System;

public class GameMode_BR : GameMode_Base {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before the component wakes and after it
	/// is destroyed.
	/// </summary>
	public static GameMode_BR Singleton;
	/// <summary>
	/// Start copies these two values over zone_startRadius and zone_shrinkTotalTime when the map is
	/// "WorldTest".
	/// </summary>
	public static float ZONE_START_RADIUS_OPENWORLD = 1600;
	public static float ZONE_TOTALSHRINKTIME_OPENWORLD = 300;

	/// <summary>
	/// The zone radius goes linearly from the start radius to the end radius over
	/// zone_shrinkTotalTime units of zone_shrinkCurTime.
	/// </summary>
	float zone_startRadius = 300;
	float zone_endRadius = 30;
	float zone_shrinkCurTime;
	float zone_shrinkTotalTime = 120;

	/// <summary>
	/// Seconds until the next airdrop, scaled by gameSpeed. After the first drop, each new interval
	/// is multiplied by doneAirDrops, so drops come further apart as the round goes on.
	/// </summary>
	float timeUntilNextAirDrop = 30;
	int doneAirDrops;

	/// <summary>
	/// Counts down only in DefendBeach and TankAttack. setupAIGame sets it to 900 or 1800, and the
	/// HUD shows it as minutes:seconds.
	/// </summary>
	public static float	timeLeft;

	/// <summary>
	/// Hold the last whole-second values seen, so refreshPlayerCounts runs when the integer second
	/// changes, not every frame.
	/// </summary>
	static int	prevTimeLeft = 0;
	static int	prevElapsedTime = 0;
	/// <summary>
	/// Static, so Awake resets it for each new round. checkEndGameCondition ignores the first 5
	/// seconds of it.
	/// </summary>
	static float elapsedGameTime = 0;
	/// <summary>
	/// Starts at 0, so the first timed frame with the player alive runs doRespawns at once.
	/// </summary>
	float respawnWaveTimer = 0;
	public static float timeSincePlayerIsDead = 0;
	/// <summary>
	/// Shared by Arena, BaseBuilding and ParachutesAttack. It is the wave number shown as STAGE on
	/// the HUD.
	/// </summary>
	int arenaWaveCounter = 0;
	/// <summary>
	/// In Arena this is the pause before the next wave. In BaseBuilding and ParachutesAttack it is
	/// the wait before fight time starts counting.
	/// </summary>
	float arenaRestTimeLeft = 5;
	/// <summary>
	/// Fight time since the last paratrooper attack. Once it passes 180 seconds, a new attack is
	/// forced.
	/// </summary>
	float extraTimeOfFightForParas = 0;
	/// <summary>
	/// Alive Reds and Blues taken at the end of setupAIGame. doRespawns tops each team back up to
	/// these numbers.
	/// </summary>
	public static int startCount_Reds;
	public static int startCount_Blues;


	/// <summary>
	/// Airdrops come only offline and never while the game is paused (gameSpeed under 0.01). An
	/// unreleased build with TargetGame.TABG skips them too.
	/// </summary>
	void updateAirdropTimer() {
		if (!UI_MainMenu.bIsReleased) {
			if (System_Main.targetGame == TargetGame.TABG) {
				return;
			}
		}
		if (NetGame.state != NetGameState.Offline) {
			return;
		}
		if (System_Main.gameSpeed < 0.01f) {
			return;
		}
		// Both the counter and the next interval are updated before the mode checks below. A drop
		// that is skipped later still counts toward doneAirDrops.
		timeUntilNextAirDrop -= Time.deltaTime * System_Main.gameSpeed;
		if (timeUntilNextAirDrop < 0) {
			doneAirDrops++;
			// Worked example: after the third drop, the next one comes in 20–60 × 3 = 60 to 180
			// scaled seconds.
			timeUntilNextAirDrop = UnityEngine.Random.RandomRange(20f, 60f) * (float)doneAirDrops;
			// The default drop point uses the integer overload, so x and z are whole numbers from
			// 400 to 599, with y at 0.
			Vector3 dropPos = new Vector3(UnityEngine.Random.RandomRange(400, 600), 0, UnityEngine.Random.RandomRange(400, 600));

			if (System_AirDrop.airDropMgr != null) {
				// Mode-specific positions: MazeGame uses a random spawn point, Arena uses a random
				// AI_RandomTarget (with none, the drop is skipped), and TankAttack uses a spawn
				// area.
				if (aiGameMode == AIGameMode.MazeGame) {
					dropPos = SpawnPoint.GetRandomSpawnPointForTeam(AITeam.None);
				} else if (aiGameMode == AIGameMode.Arena) {
					AI_RandomTarget rt = AI_RandomTarget.getRandomRandomTarget();
					if (rt == null)
{						return;
}					dropPos = rt.transform.position;
				} else if (aiGameMode == AIGameMode.TankAttack) {
					if (AirDropSpawnAreaManager.singleton == null) {
						return;
					}
					// The TankAttack drop area is picked by the number of captured flags. With two
					// flags taken, spawnAreas[2] is used, so drops move along with the attack.
					// Once every area is used up, the default point stays.
					int cntTriggered = FlagOneTimeCapture.getTriggeredCount();
					if (cntTriggered < AirDropSpawnAreaManager.singleton.spawnAreas.Length) {
						BoxCollider col = AirDropSpawnAreaManager.singleton.spawnAreas[cntTriggered];
						float rndX = UnityEngine.Random.Range(col.bounds.min.x, col.bounds.max.x);
						float rndZ = UnityEngine.Random.Range(col.bounds.min.z, col.bounds.max.z);
						dropPos = new Vector3(rndX, 0, rndZ);
					}
				}
			}

			// On this map the first spawn area is always used, overriding any point the mode chose
			// above.
			if (Scene_Play.requestedMapName == "Ugandan") {
				int cntTriggered = 0;
				if (cntTriggered < AirDropSpawnAreaManager.singleton.spawnAreas.Length) {
					BoxCollider col = AirDropSpawnAreaManager.singleton.spawnAreas[cntTriggered];
					float rndX = UnityEngine.Random.Range(col.bounds.min.x, col.bounds.max.x);
					float rndZ = UnityEngine.Random.Range(col.bounds.min.z, col.bounds.max.z);
					dropPos = new Vector3(rndX, 0, rndZ);
				}
			}
			if (Scene_Play.requestedMapName == "WorldTest") {
				// The factor 1 lets the point fall anywhere in the zone, unlike the smaller
				// factors used by getRandomPosOnNavMesh.
				dropPos = System_GameZone.getRandomPointWithinZone(1f);
			}

			if (aiGameMode == AIGameMode.DefendBeach) {
				return;
			}
			if (aiGameMode == AIGameMode.DropOutGame) {
				return;
			}
			if (System_AirDrop.airDropMgr == null) {
				return;
			}
			// Drops one item crate at dropPos. The HUD then announces it, with a different wording
			// for the UgandanKnucklesBattleRoyale project type.
			System_AirDrop.airDropMgr.doAirDrop(dropPos, 0, 0, AirDropMode.Items, 1);
			if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale) {
				System_HUD.singleton.TriggerFastNotifcation("Airdrop is on de wae!");
			} else {
				System_HUD.singleton.TriggerFastNotifcation("Airdrop is on the way!");
			}
		}
	}

	/// <summary>
	/// The shrink time advances at half the game speed. At gameSpeed 1 and a total of 120, the zone
	/// reaches its end radius after 240 real seconds.
	/// </summary>
	void updateOfflineGameZone() {
		if (System_Main.gameSpeed < 0.01f) {
			return;
		}
		if (System_GameZone.gameZone != null) {
			zone_shrinkCurTime += Time.deltaTime * System_Main.gameSpeed / 2f;
			// Clamp01 holds the radius at zone_endRadius once time runs out. Worked example:
			// halfway (u = 0.5) gives 300 + (30 − 300) × 0.5 = 165.
			float u = zone_shrinkCurTime / zone_shrinkTotalTime;
			u = Mathf.Clamp01(u);
			float curRad = zone_startRadius + (zone_endRadius - zone_startRadius) * u;
			System_GameZone.gameZone.SetRadius(curRad);
		}
	}
	/// <summary>
	/// Order per frame: zone first, then airdrops (skipped in DefendBeach and DropOutGame), then
	/// the mode rules, which also advance elapsedGameTime.
	/// </summary>
	void updateOfflineGameLogic() {
		updateOfflineGameZone();
		if (aiGameMode != AIGameMode.DefendBeach && aiGameMode != AIGameMode.DropOutGame) {
			updateAirdropTimer();
		}
		updateGameMode();
	}

	//Method added to allow for Invoke delay
	private void RegisterNotificationsInGameDeleayed() {
		// Called by name through Invoke from Start, 15 seconds in. Renaming this method would
		// silently stop the call.
		System_Main.RegisterForLocalNotifsAndUpdateNotifs();
	}

	/// <summary>
	/// Picks the opening HUD line. Online, it depends on the network game type; offline, on
	/// aiGameMode and, for DefendBeach and the zombie modes, on playerTeam. Any mode not listed
	/// shows its enum name.
	/// </summary>
	void showStartMessage() {
		string msg = "";
		if (NetGame.state != NetGameState.Offline) {
			if (NetGame.isTeamGame()) {
				msg = "This is Team Game - help your friends, attack enemies!";
			} else if (NetGame.gameType == MultiGameType.NOFIGHTING) {
				msg = "Peace time! Love everybody!";
			} else if (NetGame.gameType == MultiGameType.ROUNDS_ZOMBIES) {
				msg = "Zombies time! Watch for infection, kill all infected!";
			} else {
				msg = "This is Deathmatch - kill everyone!";
			}
		} else if (aiGameMode == AIGameMode.Deathmatch) {
			msg = "This is Deathmatch - kill everyone!";
		} else if (aiGameMode == AIGameMode.AllVsPlayer || aiGameMode == AIGameMode.SnipersAllVsPlayer) {
			msg = "You're the target! Everybody is against you!";
		} else if (aiGameMode == AIGameMode.TeamDeathMatch) {
			msg = "This is Team Game! Kill the players from the opposite team!";
		} else if (aiGameMode == AIGameMode.MazeGame) {
			msg = "Escape from the maze! Everybody is against you!";
		} else if (aiGameMode == AIGameMode.DefendBeach) {
			if (playerTeam == AITeam.Blues) {
				msg = "Defend the beach! Kill all attackers!";
			} else {
				msg = "Attack the bunkers! Capture all 3 flags!";
			}
		} else if (aiGameMode == AIGameMode.TankAttack) {
			msg = "Attack enemy bases and capture all flags! Use the tank!";
		} else if (aiGameMode == AIGameMode.DropOutGame) {
			msg = "Don't fall down! Stay on the platforms as long as you can!";
		} else if (aiGameMode == AIGameMode.Zombie1vsAll) {
			if (playerTeam == AITeam.Zombies) {
				msg = "You are the only zombie! Try to infect the others!";
			} else {
				msg = "Kill the Zombies!";
			}
		} else if (aiGameMode == AIGameMode.ZombieTDM) {
			if (playerTeam == AITeam.Zombies) {
				msg = "Infect all survivors!";
			} else {
				msg = "Kill all zombies!";
			}
		} else if (aiGameMode == AIGameMode.Arena) {
			msg = "Survive as long as you can!";
		} else if (aiGameMode == AIGameMode.BaseBuilding) {
			msg = "Build your own base and survive the enemy attacks!";
		} else if (aiGameMode == AIGameMode.ParachutesAttack) {
			msg = "Enemy plane is on the way! Survive as long as you can!";
		} else {
			msg = aiGameMode.ToString();
		}
		System_HUD.singleton.TriggerFastNotifcation(msg);
	}

	// Use this for initialization
	void Start() {
		// Invoke finds methods by their string name, so these names must match the methods above.
		Invoke("showStartMessage", 0.1f);
		Invoke("RegisterNotificationsInGameDeleayed", 15);
		// Start runs before the first Update, so the zone shrink uses the open-world radius and
		// time from the first frame on.
		if (Scene_Play.requestedMapName == "WorldTest") {
			zone_startRadius = ZONE_START_RADIUS_OPENWORLD;
			zone_shrinkTotalTime = ZONE_TOTALSHRINKTIME_OPENWORLD;
		}
	}

	/// <summary>
	/// Runs a garbage collection and asset unload, then has a temporary AssetGPULoader preload the
	/// GameObject of every MeshRenderer in the scene. After destroying the loader, it runs the
	/// collect-and-unload pair again.
	/// </summary>
	void doPreloadingHack() {
		//preload shaders
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		GameObject go = new GameObject("Tmp");
		AssetGPULoader agl = go.AddComponent<AssetGPULoader>();
		MeshRenderer[] mrs = FindObjectsOfType<MeshRenderer>();
		if (mrs != null) {
			for (int i = 0; i < mrs.Length; i++) {
				preloadMeshRenderer(agl, mrs[i]);
			}
		}
		Destroy(agl.gameObject);

		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	void preloadMeshRenderer(AssetGPULoader agl, MeshRenderer mr) {
		agl.PreLoadObject(mr.gameObject);
	}

	// Update is called once per frame
	void Update() {
		// Online rounds run none of this class's per-frame logic.
		if (NetGame.state == NetGameState.Offline) {
			updateOfflineGameLogic();
		}
	}

	/// <summary>
	/// Finds an item spot: a random point within a fraction of the zone (0.15, or 0.5 on
	/// WorldTest), snapped down to the first layer-0 surface from 1000 units above. It is then
	/// lowered by 0–99 units and sampled on the NavMesh. Each failed sample widens the search by 20
	/// (10, 30, 50, …). After 200 failed tries it returns Vector3.zero, which distributeRandomItems
	/// treats as "no spot".
	/// </summary>
	Vector3 getRandomPosOnNavMesh() {
		float r = 0.15f;
		if (Scene_Play.requestedMapName == "WorldTest") {
			r = 0.5f;
		}
		int tries = 200;
		float maxDist = 10;
		for (int t = 0; t < tries; t++) {
			Vector3 p = System_GameZone.getRandomPointWithinZone(r);
			RaycastHit hitInfo;
			if (Physics.Raycast(p + Vector3.up * 1000f, -Vector3.up, out hitInfo, 2000f, 1)) {
				p = hitInfo.point;
			}
			p.y -= UnityEngine.Random.RandomRange(0, 100);
			NavMeshHit hit;
			if (NavMesh.SamplePosition(p, out hit, maxDist, NavMesh.AllAreas)) {
				// The horizontal distance alone decides rejection, because the random lowering
				// would otherwise blow up the distance. Samples more than 100 units away sideways
				// are thrown out.
				Vector3 dif = p - hit.position;
				dif.y = 0;
				float d = dif.magnitude;
				if (d > 100) {
					continue;
				}
				return hit.position;
			} else {
				maxDist += 20;
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Registers this object as both the BR and the base singleton. It also resets static round
	/// state, which outlives the instance.
	/// </summary>
	void Awake() {
		Singleton = this;
		GameMode_Base.Singleton = this;
		elapsedGameTime = 0;
		winningTeam = AITeam.None;
	}

	void OnDestroy() {
		Singleton = null;
		GameMode_Base.Singleton = null;
	}

	/// <summary>
	/// Moves every character to a spawn point for its team, chosen far from the others. AI
	/// characters go through their AI's setPosition, others have their transform set directly. The
	/// player is then respawned.
	/// </summary>
	public void forceEverybodyRespawn() {
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			Vector3 spawnPos = RespawnZone.getRandomSpawnPoint_FarFromOthers(c.team);
			if (c.myAI != null) {
				c.myAI.setPosition(spawnPos);
			} else {
				c.transform.position = spawnPos;
			}
		}
		System_GameMode_BR.respawnPlayer();
	}

	/// <summary>
	/// Tops each team back up to its start count. Worked example: startCount_Reds 8 with 5 alive
	/// spawns 3 Reds. If more are alive than at the start, the count is negative and nothing
	/// spawns. Respawning stops once all objectives of the mode are taken.
	/// </summary>
	void doRespawns() {
		if (aiGameMode == AIGameMode.DefendBeach && TriggerTargetZone.areAllTriggered()) {
			return;
		}
		if (aiGameMode == AIGameMode.TankAttack && FlagOneTimeCapture.areAllTriggered()) {
			return;
		}
		int curCountReds = Character.countTeamAlive(AITeam.Reds);
		int need = startCount_Reds - curCountReds;
		for (int i = 0; i < need; i++) {
			System_AI.aiMgr.spawnAI(SpawnPoint.GetRandomSpawnPointForTeam(AITeam.Reds), AITeam.Reds, ItemType.None, CharacterType.Knubles);
		}
		int curCountBlues = Character.countTeamAlive(AITeam.Blues);
		for (int i = 0; i < startCount_Blues - curCountBlues; i++) {
			System_AI.aiMgr.spawnAI(SpawnPoint.GetRandomSpawnPointForTeam(AITeam.Blues), AITeam.Blues, ItemType.None, CharacterType.Knubles);
		}

		// A dead player gets a video ad, a respawn and, when the HUD exists, the delayed free-gun
		// dialog.
		if (PlayerCharacter.Singleton != null && PlayerCharacter.Singleton.ch.isAlive() == false) {
			System_Main.ShowAd("video");
			System_GameMode_BR.respawnPlayer();
			if (System_HUD.singleton != null && System_HUD.singleton.uiHud != null)
				System_HUD.singleton.uiHud.WaitAndShowDialogFreeGunAfterWhile();
		}
		refreshPlayerCounts();
	}

	/// <summary>
	/// True when the player is alive and no other living character counts as an enemy. Characters
	/// with a myPC and AI characters with a myLeader are not counted. It is false when there is no
	/// player.
	/// </summary>
	bool isOnlyPlayerOrQueenAlive() {
		if (PlayerCharacter.Singleton == null) {
			return false;
		}
		if (!PlayerCharacter.Singleton.ch.isAlive()) {
			return false;
		}
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			if (c.myPC != null) {
				continue;
			}
			if (c.myAI != null && c.myAI.myLeader != null) {
				continue;
			}
			if (!c.isAlive()) {
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the same filter as isOnlyPlayerOrQueenAlive, but returns the number of living
	/// characters that pass it.
	/// </summary>
	int countAlivesExceptPlayerAndQueen() {
		int cnt = 0;
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			if (c.myPC != null) {
				continue;
			}
			if (c.myAI != null && c.myAI.myLeader != null) {
				continue;
			}
			if (!c.isAlive()) {
				continue;
			}
			cnt++;
		}
		return cnt;
	}

	/// <summary>
	/// Compares squared 3D distances so no square root is needed. With baseRad 60 the limit is
	/// 3600, and a character at distance 61 (3721) is skipped.
	/// </summary>
	int countAlivesExceptPlayerAndQueenWithinRadius(Vector3 basePos, float baseRad) {
		float sqrRad = baseRad * baseRad;
		int cnt = 0;
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			if (c.myPC != null) {
				continue;
			}
			if (c.myAI != null && c.myAI.myLeader != null) {
				continue;
			}
			if (!c.isAlive()) {
				continue;
			}

			Vector3 dif = c.transform.position - basePos;
			float sqrMag = dif.sqrMagnitude;
			if (sqrMag > sqrRad) {
				continue;
			}
			cnt++;
		}
		return cnt;
	}

	/// <summary>
	/// True only when exactly one character is alive and that one is the player.
	/// </summary>
	bool isOnlyPlayerAlive() {
		int aliveC = Character.countAlives();
		if (aliveC != 1) {
			return false;
		}
		if (PlayerCharacter.Singleton == null) {
			return false;
		}
		if (!PlayerCharacter.Singleton.ch.isAlive()) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Destroys the object the static gameZone points to, then clears the reference so the zone
	/// code sees no zone.
	/// </summary>
	void removeZoneIfPresent() {
		if (System_GameZone.gameZone != null) {
			Destroy(System_GameZone.gameZone);
			System_GameZone.gameZone = null;
		}
	}

	/// <summary>
	/// A new wave starts only when no enemies remain. The rest timer runs down first, and each
	/// frame after it expires starts the next wave.
	/// </summary>
	void updateArenaGame() {
		if (System_Main.gameSpeed < 0.01f) {
			return;
		}
		if (isOnlyPlayerOrQueenAlive()) {
			if (arenaRestTimeLeft > 0) {
				arenaRestTimeLeft -= Time.deltaTime * System_Main.gameSpeed;
				return;
			}

			// If any Vehicle exists in the scene, waves get bigger, favour human teams and carry
			// bazookas more often.
			Vehicle[] vs = FindObjectsOfType<Vehicle>();
			bool isVeh = false;
			if (vs.Length > 0) {
				isVeh = true;
			}

			if (isVeh) {
				arenaRestTimeLeft = 2;
			} else {
				arenaRestTimeLeft = 5;
			}

			arenaWaveCounter++;
			removeZoneIfPresent();

			// The wave counter is raised before this message, so the first wave is shown as "Wave:
			// 1".
			string s = "Get ready! ";
			s += "Wave: " + arenaWaveCounter + "!";
			System_HUD.singleton.TriggerFastNotifcation(s, "", 5f);

			// The integer overload gives 1 to 9 seconds of rest before the next wave. This value
			// replaces the one set from isVeh above.
			arenaRestTimeLeft = UnityEngine.Random.RandomRange(1, 10);

			int startEnemyCount = 0;
			if (PerArenaConfig.Singleton != null) {
				startEnemyCount = PerArenaConfig.Singleton.startEnemyCount;
			}
			int dropCnt;
			// Number of door groups per wave: waves 1–2 get 1, 3–4 get 1–2, 5–7 get 2–3, and 8 or
			// more get 3–4. The count is then capped by the closed doors. With no closed doors,
			// nothing spawns, yet the wave still counts.
			if (arenaWaveCounter < 3) {
				dropCnt = 1;
			} else if (arenaWaveCounter < 5) {
				dropCnt = UnityEngine.Random.RandomRange(1, 3);
			} else if (arenaWaveCounter < 8) {
				dropCnt = UnityEngine.Random.RandomRange(2, 4);
			} else {
				dropCnt = UnityEngine.Random.RandomRange(3, 5);
			}
			List<ArenaDoor> doors = ArenaDoor.getClosedArenaDoors();
			if (doors.Count < dropCnt) {
				dropCnt = doors.Count;
			}
			for (int i = 0; i < dropCnt; i++) {
				// Worked example: startEnemyCount 2 at wave 3 gives groups of 5, plus 0–2 more
				// when vehicles are present.
				int groupSize = startEnemyCount + arenaWaveCounter;
				if (isVeh) {
					groupSize += UnityEngine.Random.Range(0, 3);
				}
				AITeam team;
				int t = UnityEngine.Random.RandomRange(0, 3);
				if (t == 0) {
					team = AITeam.Zombies;
				} else if (t == 1) {
					team = AITeam.Reds;
				} else if (t == 2) {
					team = AITeam.Blues;
				} else {
					team = AITeam.Zombies;
				}
				// With vehicles, a Zombies pick stays Zombies only for rnd 0–9. It becomes Blues
				// for 10–54 and Reds for 55–99.
				if (isVeh) {
					if (team == AITeam.Zombies) {
						int rnd = UnityEngine.Random.RandomRange(0, 100);
						if (rnd >= 10) {
							if (rnd < 55) {
								team = AITeam.Blues;
							} else {
								team = AITeam.Reds;
							}
						}
					}
				}
				WeaponClass cl;
				// Weapon class by wave: wave 1 gets pistols, waves 2–3 rifles, and wave 4 and
				// later a random class.
				if (arenaWaveCounter < 2) {
					cl = WeaponClass.WP_Pistol;
				} else if (arenaWaveCounter < 4) {
					cl = WeaponClass.Rifle;
				} else {
					cl = WeaponClass.RandomWeaponClass;
				}

				// With vehicles, values 31–99 (69 in 100) switch the group to bazookas. Groups
				// under 5 then get one more member.
				if (isVeh && UnityEngine.Random.RandomRange(0, 100) > 30) {
					cl = WeaponClass.Bazooka;
					if (groupSize < 5) {
						groupSize++;
					}
				}

				// Index i is less than dropCnt, which is at most doors.Count, so each closed door
				// takes at most one group.
				doors[i].startArenaSpawn(team, groupSize, cl);
			}
		}
	}

	/// <summary>
	/// Uses unscaled Time.deltaTime, so gameSpeed does not slow this timer. After the rest time, a
	/// new attack comes after 180 seconds of fight time, or once fewer than 2 enemies remain.
	/// </summary>
	void updateBaseBuildingGame() {
		arenaRestTimeLeft -= Time.deltaTime;
		if (arenaRestTimeLeft > 0) {
			return;
		}
		extraTimeOfFightForParas += Time.deltaTime;
		if (extraTimeOfFightForParas > 180) {
			doNextParasAttack();
			extraTimeOfFightForParas = 0;
			// doNextParasAttack already increases the wave counter; the line below replaces its
			// rest time with 15.
			arenaRestTimeLeft = 15;
		} else if (countAlivesExceptPlayerAndQueen() < 2) {
			doNextParasAttack();
			extraTimeOfFightForParas = 0;
			arenaRestTimeLeft = 15;
		}
	}

	/// <summary>
	/// Waits out the rest time and any parachute descent of the player. It then attacks after 180
	/// seconds of fight time, or once the area around the player is nearly clear. Nearly clear
	/// means fewer than 2 enemies within 60 units and fewer than 10 within 300.
	/// </summary>
	void updateParachutesAttackGame() {
		arenaRestTimeLeft -= Time.deltaTime;
		if (arenaRestTimeLeft > 0) {
			return;
		}
		if (PlayerCharacter.isUsingParachute()) {
			return;
		}
		extraTimeOfFightForParas += Time.deltaTime;
		Vector3 pos = PlayerCharacter.Singleton.transform.position;
		if (extraTimeOfFightForParas > 180) {
			doNextParasAttack();
		} else if ((countAlivesExceptPlayerAndQueenWithinRadius(pos, 60) < 2) && (countAlivesExceptPlayerAndQueenWithinRadius(pos, 300) < 10)) {
			doNextParasAttack();
		}
	}

	/// <summary>
	/// Starts the next paratrooper wave near the player. The rest time is set by wave: wave 1 gets
	/// 30 seconds, waves 2–4 get 45, later waves 60.
	/// </summary>
	public void doNextParasAttack() {
		arenaWaveCounter++;
		extraTimeOfFightForParas = 0;
		if (arenaWaveCounter < 2) {
			arenaRestTimeLeft = 30;
		} else if (arenaWaveCounter < 5) {
			arenaRestTimeLeft = 45;
		} else {
			arenaRestTimeLeft = 60;
		}

		// Number of drops: 1, plus 0–1 at waves 4–6 or 1–2 from wave 7, plus 1–2 more from wave 9,
		// plus 1–2 more on any difficulty except Easy from wave 2.
		int numParas = 1;
		if (arenaWaveCounter > 3) {
			if (arenaWaveCounter > 6) {
				numParas += UnityEngine.Random.RandomRange(1, 3);
			} else {
				numParas += UnityEngine.Random.RandomRange(0, 2);
			}
		}
		if (arenaWaveCounter > 8) {
			numParas += UnityEngine.Random.RandomRange(1, 3);
		}
		if (DifficultyManager.difficulty != Difficulty.Easy && arenaWaveCounter > 1) {
			numParas += UnityEngine.Random.RandomRange(1, 3);
		}

		// Worked example: Medium at wave 3 gives 4 + 3 = 7 enemies. With 2 drops that is 7 / 2 = 3
		// per drop by integer division, then 1–2 more each, so 4 or 5.
		int enemyCnt;
		if (DifficultyManager.difficulty == Difficulty.Easy) {
			enemyCnt = 2 + arenaWaveCounter;
		} else if (DifficultyManager.difficulty == Difficulty.Medium) {
			enemyCnt = 4 + arenaWaveCounter;
		} else {
			enemyCnt = 7 + arenaWaveCounter;
		}

		int enemyCntPerPara = enemyCnt / numParas;
		for (int i = 0; i < numParas; i++) {
			Vector3 plPos = PlayerCharacter.Singleton.transform.position;
			float minDist = 10;
			float rndX = UnityEngine.Random.RandomRange(-minDist, minDist);
			float rndZ = UnityEngine.Random.RandomRange(-minDist, minDist);
			// Each drop lands within ±10 units of the player on x and z, at the player's height.
			Vector3 dropPos = plPos + new Vector3(rndX, 0, rndZ);
			int minObj = enemyCntPerPara;
			// Integer division gives 0 when drops outnumber enemies. Bumping it to 1 keeps every
			// drop carrying someone.
			if (minObj == 0) {
				minObj++;
			}
			if (arenaWaveCounter > 2) {
				minObj += UnityEngine.Random.RandomRange(1, 3);
			}
			if (arenaWaveCounter > 5) {
				minObj += UnityEngine.Random.RandomRange(0, 3);
			}
			if (arenaWaveCounter > 7) {
				minObj += UnityEngine.Random.RandomRange(0, 3);
			}

			System_AirDrop.airDropMgr.doAirDrop(dropPos, 0, 0, AirDropMode.Enemies, minObj);
		}
	}

	/// <summary>
	/// Dispatches per mode each frame. It also ends by advancing elapsedGameTime, which the HUD
	/// timer and the 5-second end-check grace period read.
	/// </summary>
	void updateGameMode() {

		if (aiGameMode == AIGameMode.Arena) {
			updateArenaGame();
		}

		if (aiGameMode == AIGameMode.Arena || aiGameMode == AIGameMode.BaseBuilding || aiGameMode == AIGameMode.ParachutesAttack) {
			// Refreshes the HUD and runs the end check once per whole elapsed second in the wave
			// modes.
			int elapsedSeconds = (int)elapsedGameTime;
			if (prevElapsedTime != elapsedSeconds) {
				refreshPlayerCounts();
				prevElapsedTime = elapsedSeconds;
			}
		}

		if (aiGameMode == AIGameMode.BaseBuilding) {
			updateBaseBuildingGame();
		}
		if (aiGameMode == AIGameMode.ParachutesAttack) {
			updateParachutesAttackGame();
		}

		// Timed respawn modes. Respawn waves wait while the player has been dead for 3 seconds or
		// less, so bots do not refill during the death moment.
		if (aiGameMode == AIGameMode.DefendBeach || aiGameMode == AIGameMode.TankAttack) {
			bool isPlayerAlive;
			if (PlayerCharacter.Singleton != null) {
				isPlayerAlive = PlayerCharacter.Singleton.ch.isAlive();
				if (isPlayerAlive) {
					timeSincePlayerIsDead = 0;
				} else {
					timeSincePlayerIsDead += Time.deltaTime * System_Main.gameSpeed;
				}
			} else {
				isPlayerAlive = false;
			}

			// The block only runs while time is left. On the frame it reaches zero, the value is
			// clamped and the block stops, ending respawn waves. TankAttack then finishes the
			// round, while DefendBeach only shows a message.
			if (timeLeft > 0) {
				timeLeft -= Time.deltaTime * System_Main.gameSpeed;
				int secondsLeft = (int)timeLeft;
				if (prevTimeLeft != secondsLeft) {
					refreshPlayerCounts();
					prevTimeLeft = secondsLeft;
				}
				respawnWaveTimer -= Time.deltaTime * System_Main.gameSpeed;
				if (respawnWaveTimer < 0) {
					if (isPlayerAlive || timeSincePlayerIsDead > 3) {
						doRespawns();
						if (aiGameMode == AIGameMode.TankAttack) {
							// Both use the integer overload: TankAttack waves come every 1–2
							// seconds, DefendBeach waves every 1–9.
							respawnWaveTimer = (float)UnityEngine.Random.RandomRange(1, 3);
						} else {
							respawnWaveTimer = (float)UnityEngine.Random.RandomRange(1, 10);
						}
					}
				}
				if (timeLeft <= 0) {
					timeLeft = 0;
					if (aiGameMode == AIGameMode.TankAttack) {
						finishRoundAndShowSummary();
					} else {
						System_UINotification.SafeShow("Respawn is now disabled!");
					}
				}
			}
		}
		elapsedGameTime += Time.deltaTime * System_Main.gameSpeed;
	}

	/// <summary>
	/// Rebuilt by each setupAIGame call. Holds three filters that each make one of NavMesh areas 3,
	/// 4 and 5 cheap.
	/// </summary>
	public static List<NavMeshQueryFilter>	walkStyles;
	/// <summary>
	/// Set by checkEndGameCondition in TeamDeathMatch and the zombie modes.
	/// finishRoundAndShowSummary reads it for the result text.
	/// </summary>
	public static AITeam		winningTeam;
	/// <summary>
	/// Offline only. It sets difficulty and mode from the Scene_Play prefs, spawns bots by mode and
	/// places the player's team. It then scatters items, records start counts, sets the round
	/// timers and builds the walk filters, in that order.
	/// </summary>
	public void setupAIGame() {
		if (NetGame.state != NetGameState.Offline) {
			return;
		}
		playerTeam = AITeam.None;

		DifficultyManager.difficulty = (Difficulty)Scene_Play.prefs_singleplayer_difficulity;
		// TankLand2 and DropOutGame force both opponent counts to 0, so botCnt is 0.
		if (Scene_Play.requestedMapName == "TankLand2") {
			Scene_Play.prefs_singleplayer_opponents_team_a = 0;
			Scene_Play.prefs_singleplayer_opponents_team_b = 0;
		}
		aiGameMode = Scene_Play.prefs_singleplayer_gamemode_id;
		if (aiGameMode == AIGameMode.DropOutGame) {
			Scene_Play.prefs_singleplayer_opponents_team_a = 0;
			Scene_Play.prefs_singleplayer_opponents_team_b = 0;
		}

		// Modes with fewer than two team entries drop the team B count before botCnt is summed.
		List<string> tcounts = System_Maps.getCountTeamsForGameMode(aiGameMode);
		if (tcounts.Count < 2) {
			Scene_Play.prefs_singleplayer_opponents_team_b = 0;
		}
		Debug.Log("setuppAIGame: gamemode is " + aiGameMode);
		int botCnt = Scene_Play.prefs_singleplayer_opponents_team_a + Scene_Play.prefs_singleplayer_opponents_team_b;

		if (aiGameMode == AIGameMode.ParachutesAttack) {
			arenaRestTimeLeft = 15;
		}

		if (aiGameMode == AIGameMode.MazeGame) {
			for (int i = 0; i < botCnt; i++) {
				// r runs 0–3, so on average a quarter of the bots are Reds, a quarter Blues and
				// half Zombies.
				int r = UnityEngine.Random.RandomRange(0, 4);
				AITeam t;
				if (r == 0) {
					t = AITeam.Reds;
				} else if (r == 1) {
					t = AITeam.Blues;
				} else {
					t = AITeam.Zombies;
				}
				System_AI.aiMgr.spawnAI(RespawnZone.getRandomSpawnPoint_FarFromOthers(t), t);
			}
		} else if (aiGameMode == AIGameMode.TeamDeathMatch || aiGameMode == AIGameMode.DefendBeach || aiGameMode == AIGameMode.TankAttack) {

			// A team id of 1 puts the player on Blues. Any other value puts the player on Reds.
			if (Scene_Play.prefs_singleplayer_gamemode_team_id == 1) {
				playerTeam = AITeam.Blues;
				otherTeam = AITeam.Reds;

			} else {
				playerTeam = AITeam.Reds;
				otherTeam = AITeam.Blues;
			}
			// The first team_a bots are Red and the rest Blue. Worked example: team_a 3 and team_b
			// 2 give bots 0–2 as Red and 3–4 as Blue.
			int opponetRedCount = Scene_Play.prefs_singleplayer_opponents_team_a;
			for (int i = 0; i < botCnt; i++) {
				AITeam t;
				if (i < opponetRedCount) {
					t = AITeam.Reds;
				} else {
					t = AITeam.Blues;
				}
				if (aiGameMode == AIGameMode.DefendBeach || aiGameMode == AIGameMode.TankAttack) {
					System_AI.aiMgr.spawnAI(SpawnPoint.GetRandomSpawnPointForTeam(t), t);
				} else if (ParachutingSpawnZone.hasParaZones()) {
					Vector3 spwnPos = ParachutingSpawnZone.getRandomSpawnInAnyZone();
					// Parachute spawns start somewhere between the zone point and 299 units below
					// it.
					spwnPos.y -= UnityEngine.Random.RandomRange(0, 300);
					System_AI.aiMgr.spawnAI(spwnPos, t, ItemType.None, CharacterType.Knubles, true);
				} else {
					System_AI.aiMgr.spawnAI(RespawnZone.getRandomSpawnPoint_FarFromOthers(t), t);
				}
			}
			PlayerCharacter.setTeam(playerTeam);
		} else if (aiGameMode == AIGameMode.ZombieTDM || aiGameMode == AIGameMode.Zombie1vsAll) {
			if (Scene_Play.prefs_singleplayer_gamemode_team_id == 1) {
				playerTeam = AITeam.Zombies;
				otherTeam = AITeam.Survivors;
			} else {
				playerTeam = AITeam.Survivors;
				otherTeam = AITeam.Zombies;
			}
			if (aiGameMode == AIGameMode.ZombieTDM) {
				for (int i = 0; i < botCnt; i++) {
					AITeam t;
					if (i < Scene_Play.prefs_singleplayer_opponents_team_a) {
						t = AITeam.Zombies;
					} else {
						t = AITeam.Survivors;
					}
					if (ParachutingSpawnZone.hasParaZones()) {
						Vector3 spwnPos = ParachutingSpawnZone.getRandomSpawnInAnyZone();
						spwnPos.y -= UnityEngine.Random.RandomRange(0, 300);
						System_AI.aiMgr.spawnAI(spwnPos, t, ItemType.None, CharacterType.Knubles, true);
					} else {
						System_AI.aiMgr.spawnAI(RespawnZone.getRandomSpawnPoint_FarFromOthers(t), t);
					}
				}
			} else {
				// In Zombie1vsAll every bot joins otherTeam, so the player's side has only the
				// player.
				for (int i = 0; i < botCnt; i++) {
					if (ParachutingSpawnZone.hasParaZones()) {
						Vector3 spwnPos = ParachutingSpawnZone.getRandomSpawnInAnyZone();
						spwnPos.y -= UnityEngine.Random.RandomRange(0, 300);
						System_AI.aiMgr.spawnAI(spwnPos, otherTeam, ItemType.None, CharacterType.Knubles, true);
					} else {
						System_AI.aiMgr.spawnAI(RespawnZone.getRandomSpawnPoint_FarFromOthers(otherTeam), otherTeam);
					}
				}
			}
			PlayerCharacter.setTeam(playerTeam);
		} else if (aiGameMode == AIGameMode.Arena) {
			playerTeam = AITeam.None;
		} else {
			for (int i = 0; i < botCnt; i++) {
				if (ParachutingSpawnZone.hasParaZones()) {
					Vector3 spwnPos = ParachutingSpawnZone.getRandomSpawnInAnyZone();
					spwnPos.y -= UnityEngine.Random.RandomRange(0, 300);
					System_AI.aiMgr.spawnAI(spwnPos, AITeam.None, ItemType.None, CharacterType.Knubles, true);
				} else {
					System_AI.aiMgr.spawnAI(RespawnZone.getRandomSpawnPoint_FarFromOthers(AITeam.None), AITeam.None);
				}
			}
		}
		// Arena places no items. Other modes get 100–199 items on WorldTest and 30–59 elsewhere,
		// and zombie games add 25 ammo piles at triple size.
		if (aiGameMode != AIGameMode.Arena) {
			if (Scene_Play.requestedMapName == "WorldTest") {
				distributeRandomItems(UnityEngine.Random.RandomRange(100, 200));
			} else {
				distributeRandomItems(UnityEngine.Random.RandomRange(30, 60));
			}
			if (isZombieGame()) {
				distributeRandomAmmo(25, 3);
			}
		}
		// Taken after the bots and the player's team are set, but before executeOneTimeSpawns runs
		// at the end.
		startCount_Reds = Character.countTeamAlive(AITeam.Reds);
		startCount_Blues = Character.countTeamAlive(AITeam.Blues);
		if (aiGameMode == AIGameMode.DefendBeach) {
			// 900 seconds is a 15-minute DefendBeach round. Defenders, the Blues, are moved to
			// their camp spots right away.
			timeLeft = 900;
			teleportDefendersToTheirSpots();
			System_UINotification.SafeShow("Attackers must capture all the three flags to win the match! Defenders must defend flags!");
		}
		if (aiGameMode == AIGameMode.TankAttack) {
			timeLeft = 1800;
		}

		// Each filter keeps area 0 at cost 1, makes one of areas 3, 4 and 5 cheap (0.1) and the
		// other two costly (5). Mask 121 is binary 1111001, which allows areas 0, 3, 4, 5 and 6.
		walkStyles = new List<NavMeshQueryFilter>();
		{
			NavMeshQueryFilter q = new NavMeshQueryFilter();
			q.SetAreaCost(0, 1);
			q.SetAreaCost(3, 0.1f);
			q.SetAreaCost(4, 5);
			q.SetAreaCost(5, 5);
			q.areaMask = 121;
			addWalkStyle(q);
		}
		{
			NavMeshQueryFilter q = new NavMeshQueryFilter();
			q.SetAreaCost(0, 1);
			q.SetAreaCost(3, 5);
			q.SetAreaCost(4, 0.1f);
			q.SetAreaCost(5, 5);
			q.areaMask = 121;
			addWalkStyle(q);
		}
		{
			NavMeshQueryFilter q = new NavMeshQueryFilter();
			q.SetAreaCost(0, 1);
			q.SetAreaCost(3, 5);
			q.SetAreaCost(4, 5);
			q.SetAreaCost(5, 0.1f);
			q.areaMask = 121;
			addWalkStyle(q);
		}

		executeOneTimeSpawns();
	}
	void addWalkStyle(NavMeshQueryFilter q) {
		walkStyles.Add(q);
	}

	/// <summary>
	/// Runs executeSpawn on every active AI_SpawnAIHereOnceAtRoundStart component found in the
	/// scene.
	/// </summary>
	public void executeOneTimeSpawns() {
		AI_SpawnAIHereOnceAtRoundStart[] spawns = FindObjectsOfType<AI_SpawnAIHereOnceAtRoundStart>();
		foreach (AI_SpawnAIHereOnceAtRoundStart aispw in spawns) {
			aispw.executeSpawn();
		}
	}

	/// <summary>
	/// Only Blues are moved. AI-controlled and player-controlled characters each use their own
	/// teleportToCampSpot.
	/// </summary>
	public static void teleportDefendersToTheirSpots() {
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			if (c.team != AITeam.Blues) {
				continue;
			}
			if (c.myAI != null) {
				c.myAI.teleportToCampSpot();
			}
			if (c.myPC != null) {
				c.myPC.teleportToCampSpot();
			}
		}
	}

	/// <summary>
	/// Skipped in BaseBuilding and when there is no ItemManager. Positions come from ItemsSpawnBox
	/// if one exists, otherwise from the NavMesh search.
	/// </summary>
	public void distributeRandomItems(int cnt) {
		if (aiGameMode == AIGameMode.BaseBuilding) {
			return;
		}
		if (ItemManager.Singleton == null) {
			return;
		}
		for (int i = 0; i < cnt; i++) {
			Vector3 p;
			if (ItemsSpawnBox.Singleton != null) {
				p = ItemsSpawnBox.getRandomPos();
			} else {
				p = getRandomPosOnNavMesh();
			}
			// Points within 1 unit of the origin on x and z are skipped, as that is what a failed
			// NavMesh search returns. Fewer than cnt items may therefore appear.
			if (Mathf.Abs(p.x) < 1 && Math.Abs(p.z) < 1) {
				continue;
			}
			if (aiGameMode == AIGameMode.MazeGame) {
				// Items start 4 units above the spot so physics drops them onto it; in MazeGame
				// they start 14 units above.
				p += Vector3.up * 10;
			}
			p += Vector3.up * 4f;
			// r runs 0–7. The values 0 to 3 give ammo, bandage, first aid kit and pills, each with
			// chance 1 in 8, and 4–7 give a random gun, half the time. Ammo piles hold 20, 30 or
			// 40 rounds.
			int r = UnityEngine.Random.RandomRange(0, 8);
			if (r == 0) {
				ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(getAmmo9mmOrShotgun(), p, UnityEngine.Random.Range(2, 5) * 10, ItemPickup.getAndIncreaseNetItemCounter());
			} else if (r == 1) {
				ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Bandage, p, 1, ItemPickup.getAndIncreaseNetItemCounter());
			} else if (r == 2) {
				ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.FirstAidKit, p, 1, ItemPickup.getAndIncreaseNetItemCounter());
			} else if (r == 3) {
				ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(ItemType.Pills, p, 1, ItemPickup.getAndIncreaseNetItemCounter());
			} else {
				ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(WeaponManager.Singleton.getWeaponDefForId(WeaponManager.Singleton.getRandomGunId()).itemType, p, 1, ItemPickup.getAndIncreaseNetItemCounter());
			}
		}
	}
	/// <summary>
	/// rnd 0–19 gives shotgun ammo (20%), and 20–99 gives 9mm.
	/// </summary>
	ItemType getAmmo9mmOrShotgun() {
		int rnd = UnityEngine.Random.RandomRange(0, 100);
		if (rnd < 20) {
			return ItemType.Ammo_Shotgun;
		}
		return ItemType.Ammo_9mm;
	}
	/// <summary>
	/// Always uses the NavMesh search, and places every pile even at the origin fallback. The
	/// amount is 4–14 × 10 × countMult, so with countMult 3 it is 120 to 420.
	/// </summary>
	public void distributeRandomAmmo(int cnt, int countMult = 1) {
		if (aiGameMode == AIGameMode.BaseBuilding) {
			return;
		}
		if (ItemManager.Singleton == null) {
			return;
		}
		for (int i = 0; i < cnt; i++) {
			Vector3 p = getRandomPosOnNavMesh();

			p += Vector3.up * 4f;

			ItemManager.Singleton.instantiateItemPickupAndSetupPhysics(getAmmo9mmOrShotgun(), p, UnityEngine.Random.Range(4, 15) * 10 * countMult, ItemPickup.getAndIncreaseNetItemCounter());

		}
	}
	public static void setTeamColors() {
		if (Character.chars == null) {
			return;
		}
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			c.setTeamColors();
		}
	}

	/// <summary>
	/// Decides whether the round is over, and in team modes records the winner in winningTeam. The
	/// first 5 seconds and scenes with one character or fewer never end.
	/// </summary>
	public bool checkEndGameCondition() {
		if (elapsedGameTime < 5) {
			return false;
		}
		if (Character.chars.Count <= 1) {
			return false;
		}
		// Wave modes end only on player death. TankAttack ends here only when flags exist and all
		// are captured, since the timeout is handled in updateGameMode.
		if (aiGameMode == AIGameMode.Arena || aiGameMode == AIGameMode.BaseBuilding || aiGameMode == AIGameMode.ParachutesAttack) {
			if (PlayerCharacter.Singleton != null) {
				if (!PlayerCharacter.Singleton.ch.isAlive()) {
					return true;
				}
			}
			return false;
		} else if (aiGameMode == AIGameMode.TankAttack) {
			if (FlagOneTimeCapture.isThereAnyTrigger() && FlagOneTimeCapture.areAllTriggered()) {
				return true;
			}
			return false;
		}
		// AllVsPlayer modes end on player death here. Otherwise they fall through to the general
		// check at the bottom.
		if (aiGameMode == AIGameMode.AllVsPlayer || aiGameMode == AIGameMode.SnipersAllVsPlayer) {
			if (PlayerCharacter.Singleton != null) {
				if (!PlayerCharacter.Singleton.ch.isAlive()) {
					return true;
				}
			}
		}
		// While TileThink.bShownFinish is set, DropOutGame does not end here. Otherwise it also
		// reaches the general check.
		if (aiGameMode == AIGameMode.DropOutGame) {
			if (TileThink.bShownFinish) {
				return false;
			}
		}
		if (aiGameMode == AIGameMode.DefendBeach) {
			// DefendBeach ends when the attackers hold every target zone, or when the time is up
			// and no Reds are alive.
			if ((TriggerTargetZone.isThereAnyTrigger() && TriggerTargetZone.areAllTriggered()) || (timeLeft <= 0 && Character.countTeamAlive(AITeam.Reds) <= 0)) {
				return true;
			}
		} else if (aiGameMode == AIGameMode.TeamDeathMatch) {
			int red = Character.countTeamAlive(AITeam.Reds);
			int blue = Character.countTeamAlive(AITeam.Blues);
			// Both teams dead is a draw, with winningTeam None. Otherwise the surviving team wins.
			if (red == 0 && blue == 0) {
				winningTeam = AITeam.None;
				return true;
			}
			if (red == 0) {
				winningTeam = AITeam.Blues;
				return true;
			}
			if (blue == 0) {
				winningTeam = AITeam.Reds;
				return true;
			}
		} else if (isZombieGame()) {
			int zom = Character.countTeamAlive(AITeam.Zombies);
			int sur = Character.countTeamAlive(AITeam.Survivors);
			if (zom == 0 && sur == 0) {
				winningTeam = AITeam.None;
				return true;
			}
			if (zom == 0) {
				winningTeam = AITeam.Survivors;
				return true;
			}
			if (sur == 0) {
				winningTeam = AITeam.Zombies;
				return true;
			}
		} else {
			int aliveCount = Character.countAlives();
			int deadCount = Character.countDeads();

			//no fight going on
			if (Character.countAlivesExceptPlayerOrQueen() == 0) {
				return true;
			}
			//player is dead
			if (!PlayerCharacter.Singleton.ch.isAlive()) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Writes the offline HUD line for the mode. While the end condition holds, each call schedules
	/// finishRoundAndShowSummary by name 3 seconds later.
	/// </summary>
	public override void refreshPlayerCounts() {
		if (NetGame.state == NetGameState.Offline) {
			if (isZombieGame()) {
				int surv = Character.countTeamAlive(AITeam.Survivors);
				int zom = Character.countTeamAlive(AITeam.Zombies);
				int dead = Character.countDeads();
				System_HUD.SetPlayerNum(surv + " SURVIVORS   " + zom + " ZOMBIES   " + dead + " DEAD");
			} else if (aiGameMode == AIGameMode.Arena || aiGameMode == AIGameMode.BaseBuilding || aiGameMode == AIGameMode.ParachutesAttack) {
				int kills = PlayerCharacter.getKillCount();
				int wave = arenaWaveCounter;
				int elapsedSeconds = (int)elapsedGameTime;
				// Worked example: 125 elapsed seconds give seconds 5 and minutes 2, shown as
				// "2:05".
				int seconds = elapsedSeconds % 60;
				int minutes = (elapsedSeconds - seconds) / 60;
				string elapsedText = minutes + ":";
				if (seconds < 10) {
					elapsedText += "0";
				}
				elapsedText += seconds;
				int aliveEnemies = Character.countAlivesExceptPlayerOrQueen();
				System_HUD.SetPlayerNum("STAGE " + wave + "     KILLS " + kills + "    ALIVE ENEMIES " + aliveEnemies + "   TIME " + elapsedText);
			} else if (aiGameMode == AIGameMode.TeamDeathMatch || aiGameMode == AIGameMode.DefendBeach || aiGameMode == AIGameMode.TankAttack) {
				int red = Character.countTeamAlive(AITeam.Reds);
				int blue = Character.countTeamAlive(AITeam.Blues);
				int dead = Character.countDeads();
				string s;
				// TankAttack shows no team counts, only flags and time left. DefendBeach shows
				// counts, then bunkers and time.
				if (aiGameMode != AIGameMode.TankAttack) {
					s = red + " RED   " + blue + " BLUE   " + dead + " DEAD";
				} else {
					s = "";
				}
				if (aiGameMode == AIGameMode.DefendBeach || aiGameMode == AIGameMode.TankAttack) {
					int secondsLeft = (int)timeLeft;
					int seconds = secondsLeft % 60;
					int minutes = (secondsLeft - seconds) / 60;
					string timeLeftText = minutes + ":";
					if (seconds < 10) {
						timeLeftText += "0";
					}
					timeLeftText += seconds;
					if (aiGameMode == AIGameMode.TankAttack) {
						s += "    " + FlagOneTimeCapture.getTriggeredCount() + "/" + FlagOneTimeCapture.getTotalCounter() + " FLAGS   " + timeLeftText + " TIMELEFT";
					} else {
						s += "    " + TriggerTargetZone.getTriggeredCount() + "/" + TriggerTargetZone.getTotalCounter() + " BUNKERS   " + timeLeftText + " TIMELEFT";
					}
				}
				System_HUD.SetPlayerNum(s);
			} else {
				int aliveC = Character.countAlives();
				int deadC = Character.countDeads();
				// Other modes pass alive, dead and total character counts to the HUD widget
				// directly.
				System_HUD.singleton.uiHud.UpdatePlayerNum(aliveC, deadC, Character.chars.Count);
			}
			if (checkEndGameCondition() == true) {
				Invoke("finishRoundAndShowSummary", 3);
			}
		}
	}

	/// <summary>
	/// Builds the end-of-round list with nickname, rank, kills and a local-player flag. Arena lists
	/// only the player-controlled character. Null entries are skipped.
	/// </summary>
	public void SendSummaryPlayerList() {
		List<PlayerSummary> pss = new List<PlayerSummary>();
		bool arena = aiGameMode == AIGameMode.Arena;
		for (int i = 0; i < Character.chars.Count; i++) {
			Character c = Character.chars[i];
			if (c == null) {
				continue;
			}
			if (arena) {
				if (c.myPC == null) {
					continue;
				}
			}
			PlayerSummary ps = new PlayerSummary();
			ps.nickname = c.getNickName();
			ps.rank = c.rank;
			ps.kills = c.kills;
			ps.bLocalPlayer = c.myPC != null;
			pss.Add(ps);
		}
		System_GameSummary.singleton.ui_gameSummary.OnGameSummaryPlayerListReceived(pss.ToArray());
	}

	/// <summary>
	/// The ifs below run in sequence, so a later mode check replaces the suffix from winningTeam.
	/// DropOutGame and MazeGame return without a summary while the player is alive.
	/// </summary>
	public void finishRoundAndShowSummary() {
		string s = "";
		if (winningTeam == AITeam.Blues) {
			s = " - BLUE WIN";
		} if (winningTeam == AITeam.Reds) {
			s = " - RED WIN";
		} if (winningTeam == AITeam.Zombies) {
			s = " - ZOMBIES WINS";
		} if (winningTeam == AITeam.Survivors) {
			s = " - SURVIVORS WINS";
		}
		// TankAttack reports TIMEOUT when time ran out and a win otherwise, whatever winningTeam
		// holds.
		if (aiGameMode == AIGameMode.TankAttack) {
			if (timeLeft <= 0) {
				s = " - TIMEOUT";
			} else {
				s = " - YOU WON!";
			}
		}
		if (aiGameMode == AIGameMode.DropOutGame) {
			if (PlayerCharacter.Singleton.ch.isAlive()) {
				return;
			} else {
				s = " - YOU LOST";
			}
		}
		if (aiGameMode == AIGameMode.AllVsPlayer || aiGameMode == AIGameMode.SnipersAllVsPlayer) {
			if (PlayerCharacter.Singleton.ch.isAlive() && Character.countAlivesExceptPlayerOrQueen() == 0) {
				s = " - YOU WON";
			}
		}
		if (aiGameMode == AIGameMode.Zombie1vsAll) {
			if (PlayerCharacter.Singleton.ch.isAlive() && Character.countAlivesExceptPlayerOrQueen() == 0) {
				s = " - YOU WON";
			}
		}
		if (aiGameMode == AIGameMode.Deathmatch && PlayerCharacter.Singleton.ch.isAlive()) {
			Debug.Log("Character.countAlivesExceptPlayerOrQueen()=" + Character.countAlivesExceptPlayerOrQueen());
			if (Character.countAlivesExceptPlayerOrQueen() == 0) {
				s = " - YOU WON";
			}
		}
		if (aiGameMode == AIGameMode.DefendBeach) {
			if (TriggerTargetZone.areAllTriggered()) {
				s = " - ATTACKERS WON";
			} else {
				s = " - DEFENDERS WON";
			}
		}
		if (aiGameMode == AIGameMode.MazeGame) {
			if (PlayerCharacter.Singleton.ch.isAlive()) { 
				return;
			}
		}
		// The round-end timer starts whether or not Show reports success. The player list is sent
		// only when the summary was shown.
		bool summaryShown = System_GameSummary.singleton.ui_gameSummary.Show("ROUND FINISHED" + s);
		System_GameSummary.singleton.ui_gameSummary.StartRoundEndTimer(15);

		if (summaryShown) {
			SendSummaryPlayerList();
		}
	}







	/// <summary>
	/// Tries up to 5 times to find a NavMesh point near a random zone point, jittered by −100 to 99
	/// on x and z and sampled onto the NavMesh again. A point is accepted when there is no zone or
	/// it lies horizontally inside the zone radius. Otherwise the last point is returned, which is
	/// zero if no sample succeeded.
	/// </summary>
	public static Vector3 getRandomAIPosInsideSafeZone() {
		Vector3 p = Vector3.zero;
		int maxTries = 5;
		for (int t = 0; t < maxTries; t++) {
			Vector3 cp = System_GameZone.getRandomPointWithinZone(1f);
			NavMeshHit hit;
			if (!NavMesh.SamplePosition(cp, out hit, 10000f, NavMesh.AllAreas)) {
				continue;
			}
			p = hit.position;
			p.x += UnityEngine.Random.RandomRange(-100, 100);
			p.z += UnityEngine.Random.RandomRange(-100, 100);
			NavMesh.SamplePosition(p, out hit, 10000f, NavMesh.AllAreas);
			p = hit.position;
			if (System_GameZone.gameZone == null) {
				return p;
			}
			Vector3 dif = System_GameZone.gameZone.transform.position - p;
			dif.y = 0;
			float d = dif.magnitude;
			if (d < System_GameZone.gameZone.radius) {
				return p;
			}
		}
		return p;
	}




}
