/*
 * Runs the upgrades window: it builds one row per upgrade from a prefab, shows each stored value
 * as text and a fill bar, and lets a row gain value after a rewarded ad. A click goes through
 * RequestRewardedIncreseUpgrade, which applies a cooldown and a busy flag. The ad callback then
 * raises the stored value through System_Upgrades, whose setter calls Refresh back on this window.
 * Awake and OnDestroy attach and detach the window on the upgrades system.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIUpgrades : MonoBehaviour
{
    public GameObject window;
    public GameObject prefab_tabItem;
    public Transform contentTransform;
    public List<UIUpgradeItem> uiUpgradesList;
    float MinSecsToShowNextRewardedAd = 120;
    /// <summary>
    /// Static, so the cooldown is shared by all windows. Zero means no ad has finished yet, which
    /// skips the cooldown.
    /// </summary>
    static float lastRewardedAdTime = 0;
    private bool isBusy = false;
    private UIUpgradeItem rewardingUpgradeItem = null;
    
    private void OnDestroy()
    {
        System_Upgrades.singleton.uiUpgrades = null;
    }
    
    private void Awake()
    {
        System_Upgrades.singleton.uiUpgrades = this;
    }
    
    public void refreshItem(UIUpgradeItem item)
    {
        float value = System_Upgrades.GetUpgradeValue(item.key);
        // Maps the value onto the bar's 0–1 fill range. With min 0, max 100 and a stored 25, the
        // bar is a quarter full and the text reads 25%.
        float percent = (value - item.min) / (item.max - item.min);
        item.value.text = (int)value + "%";
        item.fracBar.fillAmount = percent;
    }
    
    public void Refresh()
    {
        foreach (UIUpgradeItem item in this.uiUpgradesList)
        {
            refreshItem(item);
        }
    }
    
    public void AddTabItem(string title, string key, float min, float max, float rewardedIncreseValue)
    {
        GameObject go = GameObject.Instantiate(prefab_tabItem);
        UIUpgradeItem item = go.GetComponent<UIUpgradeItem>();
        item.gameObject.SetActive(true);
        item.transform.SetParent(this.contentTransform, false);
        item.title.text = title;
        item.owner = this;
        item.max = max;
        item.min = min;
        item.key = key;
        item.incresVal = rewardedIncreseValue;
        this.refreshItem(item);
        item.transform.localScale = Vector3.one;
        this.uiUpgradesList.Add(item);
    }
    
    public bool IsVisibile()
    {
        return this.window.active;
    }
    
    public void Show()
    {
        if(IsVisibile())
        {
            return;
        }
        window.SetActive(true);
    }
    
    public void Hide()
    {
        window.SetActive(false);
    }
    
    public void RequestRewardedIncreseUpgrade(UIUpgradeItem item)
    {
        if(this.isBusy)
        {
            return;
        }
        
        // With the last finished ad at 300 s and now at 350 s, 50 s have passed, which is under
        // 120, so the player is told to wait 70 s.
        float secsTillNextCanShowAd = MinSecsToShowNextRewardedAd - (Time.realtimeSinceStartup - UIUpgrades.lastRewardedAdTime);
        if(lastRewardedAdTime != 0 && Time.realtimeSinceStartup - lastRewardedAdTime < MinSecsToShowNextRewardedAd)
        {
            System_UINotification.SafeShow("The next rewarded video for FREE UPGRADE VALUE INCREASE can be displayed in "
            + (int)secsTillNextCanShowAd + "s");
            return;
        }
        
        this.rewardingUpgradeItem = item;
        // Stays set until the ad callback runs, so further clicks are ignored while an ad is
        // showing.
        this.isBusy = true;
        System_Main.ShowAd("rewardedVideo", RewardAd_Callback_ForUpgrade, true);
    }
    
    public void RewardAd_Callback_ForUpgrade(ShowResult result)
    {
        this.isBusy = false;
        
        // Only a finished ad restarts the cooldown and grants the row's increase; skipped or
        // failed ads leave both unchanged.
        if (result == ShowResult.Finished)
        {
            lastRewardedAdTime = Time.realtimeSinceStartup;
            if(this.rewardingUpgradeItem != null)
            {
                float value = this.rewardingUpgradeItem.incresVal;
                System_Upgrades.IncreseUpgradeValue(this.rewardingUpgradeItem.key, value);
            }
        }
        else if (result == ShowResult.Skipped)
        {
        }
        else if (result == ShowResult.Failed)
        {
            System_UINotification.SafeShow("VIDEO NOT AVAILABLE RIGHT NOW, TRY AGAIN LATER!");
        }
    }
    
    public void ShowHelp()
    {
    	string helpText = "Here you can improve your character parameters - maximum health, stamina, etc. Upgrades here are persistent in all games (they do not reset after dying).";
        if(helpText != string.Empty)
        {
            System_UINotification.SafeShow(helpText);
        }
    }
}
