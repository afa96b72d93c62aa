/*
 * Game-group system that additively loads the Additive_MainPlay scene on Load and unloads it on
 * Unload, exposing itself through singleton while it is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class MainPlay : MonoBehaviour
{
}


public class System_MainPlay : ISystem
{
	public static System_MainPlay singleton;
	public static SystemGroup __group = SystemGroup.Game;

	public override void Load()
	{
		base.Load();

		// Register ourselves
		singleton = this;

		// Load the scene
		Core.LoadScene("Additive_MainPlay", LoadSceneMode.Additive);

	}

	public override void OnReady()
	{
	}
	
	public override void Unload()
	{
		base.Unload();

		singleton = null;

		Core.UnloadScene("Additive_MainPlay");
	}
}
