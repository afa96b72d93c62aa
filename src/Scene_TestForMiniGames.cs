/*
 * Boots a test scene with a fixed set of gameplay systems that always includes water and the game
 * zone but no map or AI system. On destroy it unloads all systems and stops Core. Its static map,
 * opponent, mode and team fields mirror those on Scene_Play but are not read anywhere in this
 * class.
 */
using UnityEngine;

public class Scene_TestForMiniGames : MonoBehaviour
{
	public static string requestedMapName = "FirstIsland";

	public static int prefs_singleplayer_num_opponents=1;
	public static AIGameMode prefs_singleplayer_gamemode_id=AIGameMode.BaseBuilding;
	public static int prefs_singleplayer_gamemode_team_id=0;

	private void Awake()
	{
		Core.SetScriptExecutionOrder(this, Core.ScriptExecutionOrder_MainScenes);
		Core.Start(gameObject);

		Core.LoadAllSystemsByGroup(SystemGroup.Engine);
		Core.LoadSystem(typeof(System_Interaction));
		Core.LoadSystem(typeof(System_Upgrades));
		Core.LoadSystem(typeof(System_Water));
		Core.LoadSystem(typeof(System_LoadScreen));
		Core.LoadSystem(typeof(System_GameZone));
		Core.LoadSystem(typeof(System_PauseMenu));
		Core.LoadSystem(typeof(System_Settings));
		Core.LoadSystem(typeof(System_Crafting));
		Core.LoadSystem(typeof(System_Items));
		Core.LoadSystem(typeof(System_Inventory));
		Core.LoadSystem(typeof(System_UIItems));
		Core.LoadSystem(typeof(System_HUD));
		Core.LoadSystem(typeof(System_InputController));
		Core.LoadSystem(typeof(System_Characters));
		Core.LoadSystem(typeof(System_AirDrop));
		Core.LoadSystem(typeof(System_Clouds));
		Core.LoadSystem(typeof(System_GameSummary));
		Core.LoadSystem(typeof(System_MainPlay));
	}

	void OnDestroy()
	{
		Core.UnloadAllSystems();
		Core.Stop();
	}
}
