/*
 * Stores upgrade values in PlayerPrefs under string keys, clamped to 0–100, and tells the upgrades
 * window and the registered listeners whenever a value is set. Load pulls in the upgrades scene
 * additively and publishes this instance through the static singleton, which the static setters
 * use to reach the window and the listeners. Unload reverses both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_Upgrades : ISystem
{
    public static System_Upgrades singleton;
    public UIUpgrades uiUpgrades;
    public EventHandlers<IListener_Upgrades> eventHandlers = new EventHandlers<IListener_Upgrades>();
    public static SystemGroup __group = SystemGroup.Game;
    
    public void Trigger_OnUpgradeValueChanged(string upgradeKey, float oldValue, float newValue)
    {
        for (int i = 0; i < this.eventHandlers.Count; i++)
        {
            this.eventHandlers[i].OnUpgradeValueChanged(upgradeKey, oldValue, newValue);
        }
    }
    
    public static float GetUpgradeValue(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }
    
    public static void SetUpgradeValue(string key, float newValue)
    {
        float oldValue = GetUpgradeValue(key);
        // Clamping happens after the old value is read, so listeners get the stored old value and
        // the clamped new one. For example, 95 plus an increase of 10 is stored as 100.
        newValue = Mathf.Clamp(newValue, 0.0f, 100.0f);
        PlayerPrefs.SetFloat(key, newValue);
        if (System_Upgrades.singleton != null)
        {
            if (System_Upgrades.singleton.uiUpgrades != null)
            {
                System_Upgrades.singleton.uiUpgrades.Refresh();
            }
            System_Upgrades.singleton.Trigger_OnUpgradeValueChanged(key, oldValue, newValue);
        }
    }
    
    public static void IncreseUpgradeValue(string key, float amount)
    {
        float newValue = GetUpgradeValue(key) + amount;
        SetUpgradeValue(key, newValue);
    }
    
    public override void Load()
    {
        base.Load();
        Core.LoadScene("Additive_Upgrades", LoadSceneMode.Additive);
        System_Upgrades.singleton = this;
    }
    
    public override void OnReady()
    {
        base.OnReady();
    }
    
    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_Upgrades");
        System_Upgrades.singleton = null;
    }
}
