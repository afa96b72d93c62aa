/*
 * Dialog for changing the player name. It loads the stored name into the input field whenever it
 * is enabled, validates the typed name, and saves it either after a finished rewarded video or
 * after 5 gold is paid.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Dialog_SetPlayername : MonoBehaviour {

    public InputField playername;
    void OnEnable() {

        playername.text = System_SimplyData.GetString("playername");
    }
    void OnDisable() {


    }
    public void SaveByRewardAd() {
        // Validation runs before the ad, so an invalid name never costs a video view; the save
        // happens in the callback.
        if (!Verify())
            return;

        System_Main.ShowAd("rewardedVideo", RewardAd_Callback_ChangeName, true);
    }
    public void SaveByGold() {
        if (!Verify())
            return;


        // If the gold cannot be taken, nothing is saved and the dialog stays open.
        if (System_Gold.TryTakeGold(5)) {
            gameObject.SetActive(false);
            Save();
        }
    }
    /// <summary>
    /// Only a finished video saves the name; a skipped one leaves the dialog open with no message.
    /// </summary>
    public void RewardAd_Callback_ChangeName(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Save();
                break;
            case ShowResult.Skipped:


                break;
            case ShowResult.Failed:

                System_UINotification.SafeShow("VIDEO NOT AVAILABLE RIGHT NOW, TRY AGAIN LATER!");
                break;
        }
    }
    public void Show() {
        gameObject.SetActive(true);
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Checks run in order, so an empty name reports an incorrect nickname rather than a short one.
    /// Accepted lengths are 2 to 18 characters; a one-character name fails as too short.
    /// </summary>
    bool Verify() {
        if (playername.text == string.Empty) {
            System_UINotification.SafeShow("Incorrect nickname");
            return false;
        }

        if (playername.text.Length > 18) {
            System_UINotification.SafeShow("Too long nickname");
            return false;
        }

        if (playername.text.Length < 2) {
            System_UINotification.SafeShow("Too short nickname");
            return false;
        }

        return true;
    }
    public void Save() {
        System_SimplyData.SetString("playername", playername.text);
        System_UINotification.SafeShow("Nickname was changed!");
        Hide();
    }
    public void Cancel() {
        Hide();
    }
}
