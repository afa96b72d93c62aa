/*
 * Boots a minimal vehicle test scene: starts Core and loads only the settings, debug text and
 * vehicle systems, without the engine group.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_TestVeh : MonoBehaviour
{
	private void Awake()
	{
		Core.SetScriptExecutionOrder(this, Core.ScriptExecutionOrder_MainScenes);
		Core.Start(gameObject);

		Core.LoadSystem(typeof(System_Settings));
		Core.LoadSystem(typeof(System_DbgTxt));
		Core.LoadSystem(typeof(System_Vehicle));
	}
}
