/// <summary>
/// Callback receiving the name of a changed setting.
/// </summary>
public interface IListener_Settings
{
	void OnSettingsChanged(string name);
}
