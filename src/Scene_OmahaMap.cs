/*
 * Boots a fixed beach-defence scene: starts Core and loads engine and gameplay systems. It then
 * writes Scene_Play's static single-player prefs (15 opponents, DefendBeach mode, random team)
 * before loading System_AI and System_MainPlay, so those two load after the values are set. On
 * destroy it unloads every system and then stops Core.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_OmahaMap : MonoBehaviour
{
	private void Awake()
	{
		Core.SetScriptExecutionOrder(this, Core.ScriptExecutionOrder_MainScenes);
		Core.Start(gameObject);

		Core.LoadAllSystemsByGroup(SystemGroup.Engine);
		Core.LoadSystem(typeof(System_Interaction));
		Core.LoadSystem(typeof(System_Upgrades));
		Core.LoadSystem(typeof(System_Water));
		Core.LoadSystem(typeof(System_LoadScreen));
		Core.LoadSystem(typeof(System_PauseMenu));
		Core.LoadSystem(typeof(System_Settings));
		Core.LoadSystem(typeof(System_Crafting));
		Core.LoadSystem(typeof(System_Items));
		Core.LoadSystem(typeof(System_Inventory));
		Core.LoadSystem(typeof(System_UIItems));
		Core.LoadSystem(typeof(System_HUD));
		Core.LoadSystem(typeof(System_InputController));
		Core.LoadSystem(typeof(System_Characters));
		Core.LoadSystem(typeof(System_Clouds));
		Core.LoadSystem(typeof(System_GameSummary));

		Scene_Play.prefs_singleplayer_num_opponents = 15;
		Scene_Play.prefs_singleplayer_gamemode_id = AIGameMode.DefendBeach;
		// The upper bound is exclusive, so the team id is 0 or 1.
		Scene_Play.prefs_singleplayer_gamemode_team_id = Random.RandomRange(0, 2);

		Core.LoadSystem(typeof(System_AI));
		Core.LoadSystem(typeof(System_MainPlay));
	}

	void OnDestroy()
	{
		Core.UnloadAllSystems();
		Core.Stop();
	}
}
