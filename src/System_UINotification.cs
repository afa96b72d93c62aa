/// <summary>
/// Shows a message to the player: in the simple dialog when its scene is loaded, else in the HUD's
/// notification line; does nothing when neither is.
/// </summary>
public static class System_UINotification
{
	public static void SafeShow(string text)
	{
		Dialog_SimplyDialog dialog = Dialog_SimplyDialog.singleton;
		if (dialog == null)
		{
			if (System_HUD.singleton != null)
				System_HUD.singleton.TriggerFastNotifcation(text);
			return;
		}

		dialog.txt_content.text = text;
		dialog.gameObject.SetActive(true);
	}
}
