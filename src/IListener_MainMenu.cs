/// <summary>
/// Callback receiving the new main menu content.
/// </summary>
public interface IListener_MainMenu
{
	void OnMainMenuContentChanged(IContent newContent);
}
