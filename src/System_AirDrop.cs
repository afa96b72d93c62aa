/*
 * Game-group system that additively loads the Additive_AirDrop scene while active. airDropMgr is
 * set by AirDropManager.Start, not here, and is not cleared on Unload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_AirDrop : ISystem
{
	public static System_AirDrop singleton;
	public static AirDropManager airDropMgr;

	public static SystemGroup __group = SystemGroup.Game;

	public System_AirDrop()
	{
	}

	public override void Load()
	{
		base.Load();
		singleton = this;
		Core.LoadScene("Additive_AirDrop", LoadSceneMode.Additive);
	}

	public override void Unload()
	{
		base.Unload();
		Core.UnloadScene("Additive_AirDrop");
		singleton = null;
	}
}
