/*
 * A gold window that registers itself into System_Gold.singleton while it exists and runs the
 * rewarded-ad flow for free gold. RequestGoldRewardAd enforces a cooldown and allows a single
 * pending request. The ad callback grants 10 gold on a finished view and then clears the pending
 * flag.
 */
using UnityEngine;

using UnityEngine.Advertisements;

public class UI_GoldWindow : MonoBehaviour
{
    public GameObject window;
    public AudioClip receivedGoldSound;

    public GameObject GoldTab;

    /// <summary>
    /// Static, so the cooldown and the pending flag survive the window being recreated. A value of
    /// 0 means no rewarded ad has finished yet.
    /// </summary>
    static float lastRewardedAdTime = 0.0f;
    float MinSecsToShowNextRewardedAd = 100.0f;

    static bool isWaitingForRewardAdResult = false;

    #region Unity builtin

    void Awake()
    {
        System_Gold.singleton.ui_goldWindow = this;

        GoldTab.SetActive(false);
    }

    void OnDestroy()
    {
        System_Gold.singleton.ui_goldWindow = null;
    }

    #endregion

    #region Callbacks
    public void RewardAd_Callback_FreeGold(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                {
                    // Only a finished view starts the cooldown, so skipped or failed views allow
                    // an immediate retry.
                    lastRewardedAdTime = Time.realtimeSinceStartup;

                    // Give gold
                    System_Gold.GiveGold(10);
                }
                break;
            case ShowResult.Skipped:
                {
                    // Do nothing
                }
                break;
            case ShowResult.Failed:
                {
                    System_UINotification.SafeShow("VIDEO NOT AVAILABLE RIGHT NOW, TRY AGAIN LATER!");
                }
                break;
        }

        isWaitingForRewardAdResult = false;
    }
    #endregion

    public void RequestBuyGoldPack(UIItemGold goldItem)
    {
        if (iaps.singleton == null)
            return;

    }

    public void RequestGoldRewardAd()
    {
        float secsLeft = (MinSecsToShowNextRewardedAd) - (Time.realtimeSinceStartup - lastRewardedAdTime);

        // Example: with the last reward at 250 s and the time now 300 s, 50 s have passed, which
        // is under 100. The message says 50s and no ad is shown.
        if (lastRewardedAdTime != 0.0f)
        {
            if ((Time.realtimeSinceStartup - lastRewardedAdTime) < MinSecsToShowNextRewardedAd)
            {
                System_UINotification.SafeShow("The next reward video for FREE GOLD can be displayed in " + ((int)(secsLeft)) + "s");
                return;
            }
        }

        // New requests are ignored until the callback clears the flag.
        if (isWaitingForRewardAdResult == false)
        {
            isWaitingForRewardAdResult = true;

            System_Main.ShowAd("rewardedVideo", RewardAd_Callback_FreeGold);
        }
    }

    public bool IsVisibile()
    {
        return window.active;
    }

    public void Show()
    {
        if (IsVisibile())
            return;

        window.SetActive(true);
    }

    public  void Hide()
    {
        window.SetActive(false);
    }
}
