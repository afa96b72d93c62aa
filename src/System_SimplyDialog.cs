using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the simple message dialog's scene; Show puts a text in Dialog_SimplyDialog and opens it.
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

	/// <summary>
	/// Does nothing while the dialog's scene has not loaded yet.
	/// </summary>
	public void Show(string text)
	{
		Dialog_SimplyDialog dialog = Dialog_SimplyDialog.singleton;
		if (dialog == null)
			return;

		dialog.txt_content.text = text;
		dialog.gameObject.SetActive(true);
	}
}
