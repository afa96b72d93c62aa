/*
 * Drives a five-day daily reward window. ProcessDailyRewards runs on Awake and on every Show. It
 * marks each tile as done, current or upcoming from the stored reward day number and the stored
 * claim day, and toggles the claim button and the before and after element sets. ClaimReward
 * stores the current tile's gold amount and requests a rewarded ad. Only a finished ad pays out,
 * saves the claim and refreshes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;

public class DailyRewardSystem : MonoBehaviour {

    public GameObject window;
    public DailyRewardItem[] DailyRewards;
    public Button ClaimRwrd;

    /// <summary>
    /// The tile that can be claimed now; only ProcessDailyRewards assigns it.
    /// </summary>
    private DailyRewardItem TodayDailyRewardItem;

    // Out before claimed
    public GameObject[] ElementsToShowBeforeClaimed;
    // Out after claimed
    public GameObject[] ElementsToShowAfterClaimed;

    private int GoldForDailyReward;


    void Awake() {
        ProcessDailyRewards();
    }

    public void Show() {
        window.SetActive(true);
        ProcessDailyRewards();
    }

    public void Hide() {
        window.SetActive(false);
    }

    public void ProcessDailyRewards() {
        
        // Cycles through days 1 to 5: a stored count of 0 gives day 1, 4 gives day 5, and 5 wraps
        // back to day 1.
        int DayNextRewardWilBeAssignedTo = System_Main.GetLastRewardDayNum() % 5 + 1;



        foreach (DailyRewardItem Item in DailyRewards)
        {
            // Every tile starts fully opaque on each pass, so dimming from an earlier pass does
            // not carry over.
            Item.GetComponent<CanvasGroup>().alpha = 1f;

            if (Item.day < DayNextRewardWilBeAssignedTo)
            {
                Item.Checkmark.SetActive(true);
            }
            else if (Item.day == DayNextRewardWilBeAssignedTo)
            {
                // The claim day is stored as whole days since DateTime.MinValue, so equality means
                // a claim was already made today; consecutive calendar days differ by exactly 1.
                if (System_Main.GetLastRewardMonthDay() == DateTime.Today.Subtract(DateTime.MinValue).Days)
                {
                    Item.Checkmark.SetActive(false);
                    Item.GetComponent<CanvasGroup>().alpha = 0.6f;
                }
                else
                {
                    Item.Checkmark.SetActive(false);
                    // With today still unclaimed, this tile becomes the one ClaimReward pays out.
                    TodayDailyRewardItem = Item;
                }
            }
            else
            {
                Item.Checkmark.SetActive(false);
                Item.GetComponent<CanvasGroup>().alpha = 0.6f;
            }

            Item.TxtAmount.text = Item.amount.ToString() + " G";
            Item.TxtDay.text = "DAY " + Item.day.ToString();
        }

        // Compares the whole date as a day count, so a claim one month later on the same day of
        // the month is not read as already claimed.
        if (System_Main.GetLastRewardMonthDay() == DateTime.Today.Subtract(DateTime.MinValue).Days)
        {
            ClaimRwrd.interactable = false;
            foreach (GameObject gameObj in ElementsToShowBeforeClaimed)
            {
                gameObj.SetActive(false);
            }

            foreach (GameObject gameObj in ElementsToShowAfterClaimed)
            {
                gameObj.SetActive(true);
            }
        }
        else
        {
            ClaimRwrd.interactable = true;
            foreach (GameObject gameObj in ElementsToShowBeforeClaimed)
            {
                gameObj.SetActive(true);
            }

            foreach (GameObject gameObj in ElementsToShowAfterClaimed)
            {
                gameObj.SetActive(false);
            }
        }

    }

    public void ClaimReward()
    {
        // Returns without an ad when no tile qualified as today's reward.
        if (TodayDailyRewardItem == null)
        {
            return;
        }
        else
        {
            // The amount is captured before the ad starts, so the callback pays the value of the
            // tile chosen at claim time.
            GoldForDailyReward = TodayDailyRewardItem.amount;


			System_Main.ShowAd("rewardedVideo",Callback_RewardAd_DailyReward,true);
        }

    }




	public void Callback_RewardAd_DailyReward(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished ad grants the gold, records the reward day and today's day
                // count, and redraws the window; a skipped ad changes nothing, so the reward stays
                // claimable.
                System_Gold.GiveGold(GoldForDailyReward, 1f);
				System_UINotification.SafeShow("You have received your DAILY REWARD, come back tomorrow to grab a more valuable one!");
                System_Main.SetRewardDayNum();
                System_Main.SetRewardMonthDay(DateTime.Today.Subtract(DateTime.MinValue).Days);
                ProcessDailyRewards();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
				System_UINotification.SafeShow("Video not available right now, try again soon!");
                break;
        }
    }

}
