using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene holding BuildSystem, as System_Constructing does for ConstructingSystem.
/// </summary>
public class System_Building : ISystem
{
	public static System_Building singleton;
	public static SystemGroup __group = SystemGroup.Game;

	public override void Load()
	{
		base.Load();
		singleton = this;
		Core.LoadScene("Additive_BuildingSystem", LoadSceneMode.Additive);
	}

	public override void Unload()
	{
		base.Unload();
		Core.UnloadScene("Additive_BuildingSystem");
		singleton = null;
	}
}
