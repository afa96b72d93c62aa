/*
 * Engine-group system that additively loads the Additive_AutoQualityChooser scene on Load and
 * unloads it on Unload, keeping no singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_AutoQualityChooser : ISystem
{
	public static SystemGroup __group = SystemGroup.Engine;

	public System_AutoQualityChooser()
	{
	}

	public override void Load()
	{
		base.Load();
		Core.LoadScene("Additive_AutoQualityChooser", LoadSceneMode.Additive);
	}

	public override void Unload()
	{
		base.Unload();
		Core.UnloadScene("Additive_AutoQualityChooser");
	}
}
