/*
 * Boots the main play scene from static single-player prefs that persist across scene loads and
 * are set before the scene starts, for example by SetupRandomPlay. Awake starts Core, loads the
 * map system and switches to requestedMapName. It then loads the water and game-zone systems only
 * for the mode and map combinations that use them, followed by the rest of the gameplay systems.
 * The two static close methods hide groups of windows through system singletons, so those systems
 * must already be loaded.
 */
using UnityEngine;

public class Scene_Play : MonoBehaviour
{
	public static string requestedMapName = "FirstIsland";

	public static int prefs_singleplayer_num_opponents=1;

	public static int prefs_singleplayer_opponents_team_a=8;
	public static int prefs_singleplayer_opponents_team_b=8;
	public static int prefs_singleplayer_difficulity=1;
	public static AIGameMode prefs_singleplayer_gamemode_id=AIGameMode.BaseBuilding;
	public static int prefs_singleplayer_gamemode_team_id=0;
	public static int prefs_singleplayer_gamemode_allow_bazookas=0;
	public static int prefs_singleplayer_gamemode_allow_flamers=0;
	public static bool prefs_singleplayer_bRandomGame=false;


	public static void SetupRandomPlay()
	{
		// Integer ranges exclude the top value: mode id 0 to 11, team A 4 to 14, difficulty 1 to
		// 3, weapon flags 0 to 2.
		Scene_Play.prefs_singleplayer_gamemode_id = (AIGameMode)Random.RandomRange(0, 12);
		Scene_Play.prefs_singleplayer_opponents_team_a = Random.RandomRange(4, 15);
		// The two teams always total 31; team A at 10 gives team B 21, so team B ranges from 17 to
		// 27.
		Scene_Play.prefs_singleplayer_opponents_team_b = 31 - Scene_Play.prefs_singleplayer_opponents_team_a;
		Scene_Play.prefs_singleplayer_difficulity = Random.RandomRange(1, 4);

		Scene_Play.prefs_singleplayer_gamemode_allow_bazookas = Random.RandomRange(0, 3);
		Scene_Play.prefs_singleplayer_gamemode_allow_flamers = Random.RandomRange(0, 3);

		var mapNames = System_Maps.getMapSceneNamesForGameMode(Scene_Play.prefs_singleplayer_gamemode_id);
		// The mode must have at least one map, since mapNames[mapIndex] is read with mapIndex 0 when the list is
		// empty.
		int mapIndex = Random.RandomRange(0, mapNames.Count);

		var playerTeams = System_Maps.getPlayerTeamsForGameMode(Scene_Play.prefs_singleplayer_gamemode_id);
		// A mode with no listed player teams falls back to team 0.
		if (playerTeams.Count == 0)
			Scene_Play.prefs_singleplayer_gamemode_team_id = 0;
		else
			Scene_Play.prefs_singleplayer_gamemode_team_id = Random.RandomRange(0, playerTeams.Count);

		Scene_Play.requestedMapName = mapNames[mapIndex];
		Scene_Play.prefs_singleplayer_bRandomGame = true;
	}
	

	private void Awake()
	{
		Core.SetScriptExecutionOrder(this, Core.ScriptExecutionOrder_MainScenes);
		Core.Start(gameObject);

		Core.LoadAllSystemsByGroup(SystemGroup.Engine);

		Core.LoadSystem(typeof(System_Interaction));
		Core.LoadSystem(typeof(System_Upgrades));
		Core.LoadSystem(typeof(System_Maps));

		// An empty name keeps whatever map the scene already has.
		if(requestedMapName!=string.Empty)
			System_Maps.singleton.ChangeMap(requestedMapName);

		// Water is left out in BaseBuilding mode and on the TankLand and TeamArena2 maps.
		if (prefs_singleplayer_gamemode_id != AIGameMode.BaseBuilding &&
			requestedMapName != "TankLand" &&
			requestedMapName != "TeamArena2"
			)
				Core.LoadSystem(typeof(System_Water));

		Core.LoadSystem(typeof(System_LoadScreen));

		// The game zone is left out in BaseBuilding and ParachutesAttack modes and on TeamArena2.
		if (prefs_singleplayer_gamemode_id != AIGameMode.BaseBuilding &&
			prefs_singleplayer_gamemode_id != AIGameMode.ParachutesAttack &&
			requestedMapName != "TeamArena2"
			)
				Core.LoadSystem(typeof(System_GameZone));

		Core.LoadSystem(typeof(System_PauseMenu));
		Core.LoadSystem(typeof(System_Settings));
		Core.LoadSystem(typeof(System_Crafting));
		Core.LoadSystem(typeof(System_Items));
		Core.LoadSystem(typeof(System_Inventory));
		Core.LoadSystem(typeof(System_UIItems));
		Core.LoadSystem(typeof(System_Gold));
		Core.LoadSystem(typeof(System_HUD));
		Core.LoadSystem(typeof(System_InputController));
		Core.LoadSystem(typeof(System_Characters));
		Core.LoadSystem(typeof(System_AirDrop));
		Core.LoadSystem(typeof(System_Clouds));
		Core.LoadSystem(typeof(System_GameSummary));
		Core.LoadSystem(typeof(System_Vehicle));
		Core.LoadSystem(typeof(System_AI));
		Core.LoadSystem(typeof(System_MainPlay));

		Core.LoadSystem(typeof(System_GameMode_BR));

		Core.LoadSystem(typeof(System_Building));
		Core.LoadSystem(typeof(System_Constructing));
	}

	void OnDestroy()
	{
		Core.UnloadAllSystems();
		Core.Stop();
	}


	public static void CloseAllWindowsForPause()
	{
		System_UIItems.singleton.ui_trade.Hide();
		System_UIItems.singleton.ui_crafting.Hide();
		System_UIItems.singleton.ui_inventory.Hide();
		System_UIItems.singleton.ui_extras.Hide();
		System_Upgrades.singleton.uiUpgrades.Hide();
		System_Settings.singleton.HideSettingsWindow();
	}

	/// <summary>
	/// Unlike CloseAllWindowsForPause, this also hides the pause menu and both game summary
	/// windows.
	/// </summary>
	public static void CloseAllImportantGUIs()
	{
		System_UIItems.singleton.ui_trade.Hide();
		System_UIItems.singleton.ui_crafting.Hide();
		System_UIItems.singleton.ui_inventory.Hide();
		System_PauseMenu.singleton.HidePauseMenu();
		System_Settings.singleton.HideSettingsWindow();
		System_GameSummary.singleton.ui_gameSummary.Hide();
		System_GameSummary.singleton.ui_playerSummary.Hide();
		System_UIItems.singleton.ui_extras.Hide();
		System_Upgrades.singleton.uiUpgrades.Hide();
	}
}
