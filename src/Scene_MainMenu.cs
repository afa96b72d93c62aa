/*
 * Boots the core framework for the main menu scene on Awake: it sets execution order, starts Core
 * on this object, loads the engine system group, and then loads menu, settings and visual systems
 * one by one. It stops Core when the object is destroyed.
 */
using UnityEngine;

public class Scene_MainMenu : MonoBehaviour
{
	public static string startingMessage="";

	public static ServerInfo onStartConnectTo;
	public static bool bOnStartConnectTo = false;

	private void Awake()
	{
		Core.SetScriptExecutionOrder(this, Core.ScriptExecutionOrder_MainScenes);
		Core.Start(gameObject);

		Core.LoadAllSystemsByGroup(SystemGroup.Engine);
		Core.LoadSystem(typeof(System_Upgrades));
		Core.LoadSystem(typeof(System_Settings));
		Core.LoadSystem(typeof(System_Characters));
		Core.LoadSystem(typeof(System_Garage));
		Core.LoadSystem(typeof(System_Water));
		Core.LoadSystem(typeof(System_Gold));
		Core.LoadSystem(typeof(System_MainMenu));		
		Core.LoadSystem(typeof(System_LoadScreen));
		Core.LoadSystem(typeof(System_Clouds));
		Core.LoadSystem(typeof(System_SimplyDialog));
	}

	void OnDestroy()
	{
		Core.Stop();
	}
}
