/*
 * Game-group system that additively loads the Additive_AI scene while active and clears its
 * singleton on unload. aiMgr is not assigned here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_AI : ISystem
{
	public static System_AI singleton;
	public static AIManager aiMgr;

	public static SystemGroup __group = SystemGroup.Game;

	public System_AI()
	{
	}

	public override void Load()
	{
		base.Load();
		singleton = this;
		Core.LoadScene("Additive_AI", LoadSceneMode.Additive);
	}

	public override void Unload()
	{
		base.Unload();
		Core.UnloadScene("Additive_AI");
		singleton = null;
	}
}
