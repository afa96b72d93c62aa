using UnityEngine.SceneManagement;

/// <summary>
/// Loads the simple message dialog's scene (Dialog_SimplyDialog, which System_UINotification shows).
/// </summary>
public class System_SimplyDialog : ISystem
{
	public static System_SimplyDialog singleton;
	public static SystemGroup __group = SystemGroup.Game;

	public override void Load()
	{
		base.Load();
		singleton = this;
		Core.LoadScene("Additive_SimplyDialog", LoadSceneMode.Additive);
	}

	public override void Unload()
	{
		base.Unload();
		Core.UnloadScene("Additive_SimplyDialog");
		singleton = null;
	}
}
