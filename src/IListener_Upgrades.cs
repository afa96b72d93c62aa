/// <summary>
/// Callback receiving an upgrade key with its old and new values.
/// </summary>
public interface IListener_Upgrades
{
	void OnUpgradeValueChanged(string upgradeKey, float oldValue, float newValue);
}
