/// <summary>
/// Shows a message to the player in the simple dialog when its scene is loaded; does nothing
/// otherwise.
/// </summary>
public static class System_UINotification
{
	public static void SafeShow(string text)
	{
		Dialog_SimplyDialog dialog = Dialog_SimplyDialog.singleton;
		if (dialog == null)
			return;

		dialog.txt_content.text = text;
		dialog.gameObject.SetActive(true);
	}
}
