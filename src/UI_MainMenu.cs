/*
 * MonoBehaviour that drives the main menu screen. It registers itself with System_MainMenu in
 * Awake, switches between IContent pages and dispatches button actions by string. It also listens
 * to multiplayer events, so a successful connection loads the Play scene with the server's map.
 * The static bIsReleased flag gates the level prefixes in Content_Play and the ads shown on page
 * changes, and FETCH_INFO_ABOUT_APP_VER can lower it after comparing the running version with the
 * store listing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;

using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UI_MainMenu : MonoBehaviour, IListener_Multiplayer {
    /// <summary>
    /// Shared release flag: Awake sets it true and FETCH_INFO_ABOUT_APP_VER may set it false; while
    /// it is true, every page change requests a video ad.
    /// </summary>
    public static bool bIsReleased;



    /// <summary>
    /// The page currently shown; null until Awake switches to defaultContent.
    /// </summary>
    IContent activeContent;

    public Button button_quit;
    public Text topBarText;
    public GameObject screen_multiplayerConnectingWindow;
    /// <summary>
    /// Default content if none is enabled before calling menu scene
    /// </summary>
    public IContent defaultContent;
    public Text visibleName;
    public GameObject dialog_setPlayername;
    public GameObject lookingGame;
    public Text txt_lookingGameTxt;
    public Dialog_PlayPrefs dialog_playerPrefs;



    public Transform btn_unlockFullVer;
    public Transform btn_rate;
    public Transform btn_likeFb;

    public Button button_joinGame;
    public GameObject dialog_dailyRewards;

    public Transform offlineFastPlay;
    public Transform offlinePlay;
    public Transform onlinePlay;

    bool bShownWarning = false;
    int nTaps;

    #region Events
    #endregion

    #region Mono
    void Update() {
        // The displayed name is reread from PlayerPrefs every frame, so a rename shows without any
        // explicit refresh.
        visibleName.text = PlayerPrefs.GetString("playername");

        if (PlayerPrefs.GetInt("full_ver") == 1) {
            if (btn_unlockFullVer.gameObject.active)
                btn_unlockFullVer.gameObject.SetActive(false);
        }
        else {
            if (!btn_unlockFullVer.gameObject.active)
                btn_unlockFullVer.gameObject.SetActive(true);
        }

        if (btn_unlockFullVer.gameObject.active)
            btn_unlockFullVer.gameObject.SetActive(false);
    }
    /// <summary>
    /// System_MainMenu must have loaded already, because this stores itself in its singleton. The
    /// default page is shown here, so that page's OnShow runs during Awake.
    /// </summary>
    void Awake() {
        System_MainMenu.singleton.ui_mainMenu = this;
        button_quit.gameObject.active = false;
        if (button_joinGame != null)
            button_joinGame.gameObject.active = true;

        Scene_Play.prefs_singleplayer_bRandomGame = false;

        ChangeActiveContent(defaultContent);
        SetLookingGameVisible(false);

        bIsReleased = true;
        ShowRateButton();

        if (CurrentProjectType.type == ProjectType.TABSBattleRoyale) {
            btn_likeFb.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// Makes the rate and like buttons and the three play entry points visible; Awake then hides
    /// the like button again for TABSBattleRoyale.
    /// </summary>
    public void ShowRateButton() {
        btn_rate.gameObject.SetActive(true);
        btn_likeFb.gameObject.SetActive(true);

        onlinePlay.gameObject.SetActive(true);
        offlineFastPlay.gameObject.SetActive(true);
        offlinePlay.gameObject.SetActive(true);
    }
    public void Rate() {
        System_Main.OpenRate();
    }
    public void LikeUS() {
        Application.OpenURL("fb://profile/000000000000000");
    }
    /// <summary>
    /// Coroutine that looks the app up on the App Store by System_Main.gameIdAppstore and compares
    /// versions. An empty, unfinished or malformed reply leaves bIsReleased unchanged, and an empty
    /// results array sets it to false.
    /// </summary>
    public IEnumerator FETCH_INFO_ABOUT_APP_VER() {
        var www = new WWW("http://itunes.apple.com/lookup?id=" + System_Main.gameIdAppstore);
        yield return www;
        if (www.bytes.Length == 0)
            yield break;
        if (!www.isDone)
            yield break;

        JSONObject obj = new JSONObject(www.text, -2, false, false);
        if (ReferenceEquals(obj, null))
            yield break;
        if (obj.IsNull)
            yield break;

        var result = obj["results"];
        if (ReferenceEquals(result, null))
            yield break;
        if (result.IsNull)
            yield break;

        if (!result.IsArray)
            yield break;

        if (result.list.Count == 0) {
            bIsReleased = false;
            yield break;
        }


        result = result.list[0];

        if (ReferenceEquals(result, null))
            yield break;
        if (result.IsNull)
            yield break;

        // Culture copy with a dot as currency separator, used for both float parses.
        System.Globalization.CultureInfo ci = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
        ci.NumberFormat.CurrencyDecimalSeparator = ".";

        for (var i = 0; i < result.list.Count; i++) {
            var key = result.keys[i];
            if (!key.CompareTo("version").Equals(0))
                continue;

            var value = result.list[i];
            var curVerStr = System_Main.curGameVersion;
            var appStoreVerStr = value.str;

            // Example: a running version of 1.5 against a store version of 1.4 sets bIsReleased to
            // false; 1.4 against 1.4 sets it to true and shows the rate button. Only the first
            // version key is read.
            var curVerFloat = float.Parse(curVerStr, NumberStyles.Any, ci);
            var appStoreVerFloat = float.Parse(appStoreVerStr, NumberStyles.Any, ci);

            if (curVerFloat > appStoreVerFloat)
                bIsReleased = false;
            else {
                bIsReleased = true;
                ShowRateButton();
            }
            break;
        }
        yield break;
    }

    public void SetLookingGameText(string txt) {
        txt_lookingGameTxt.text = txt;
    }
    public void SetLookingGameVisible(bool state) {
        lookingGame.active = state;
    }

    /// <summary>
    /// Buys the full-version product that matches the project type; TABSBattleRoyale also chooses
    /// by target game, and any other project type buys nothing.
    /// </summary>
    public void UnlockFullVer() {
        if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
            iaps.singleton.BuyProductID("com.pp.bruk.unlock_full_version");
        if (CurrentProjectType.type == ProjectType.SurvivalBattleRoyale)
            iaps.singleton.BuyProductID("com.pp.og.unlock_full_version");
        if (CurrentProjectType.type == ProjectType.BlockyBattleRoyale)
            iaps.singleton.BuyProductID("com.pp.bbr.unlock_full_version");
        if (CurrentProjectType.type == ProjectType.TABSBattleRoyale) {
            if (System_Main.targetGame == TargetGame.SBR)
                iaps.singleton.BuyProductID("com.pp.og.unlock_full_version");
            if (System_Main.targetGame == TargetGame.TABG)
                iaps.singleton.BuyProductID("com.pp.gamesim.unlock_full_version");
        }

    }

    void Start() {
        // A pending starting message is shown once and then cleared, so it does not reappear on
        // the next menu load.
        if (Scene_MainMenu.startingMessage != string.Empty) {
            System_UINotification.SafeShow(Scene_MainMenu.startingMessage);
            Scene_MainMenu.startingMessage = string.Empty;
        }

        iaps.singleton.InitializePurchasing();
    }
    /// <summary>
    /// Listens only while enabled; the null check covers the multiplayer system not being loaded.
    /// </summary>
    private void OnDisable() {
        if (System_Multiplayer.eventHandlers != null)
            System_Multiplayer.eventHandlers.RemoveHandler(this);
    }
    private void OnEnable() {
        if (System_Multiplayer.eventHandlers != null)
            System_Multiplayer.eventHandlers.AddHandler(this);
    }
    private void OnDestroy() {
        System_MainMenu.singleton.ui_mainMenu = null;
    }
    #endregion

    public void OnRoomsButtonClicked() {
    }

    /// <summary>
    /// The old page gets OnHide before it is deactivated. The new page is activated before OnShow,
    /// so its OnEnable (such as Content_JoinGame registering for multiplayer events) runs before
    /// OnShow requests data. content must not be null. Listeners are notified once the page is
    /// visible.
    /// </summary>
    public void ChangeActiveContent(IContent content) {
        if (activeContent && activeContent.gameObject) {
            activeContent.OnHide();
            activeContent.gameObject.SetActive(false);
        }
        activeContent = content;
        activeContent.gameObject.SetActive(true);
        content.OnShow();

        System_MainMenu.singleton.Trigger_OnMainMenuContentChanged(activeContent);

        if (bIsReleased)
            System_Main.ShowAd("video", null, true);
    }
    /// <summary>
    /// Turns the active GameObject off and on between OnHide and OnShow, so the page's OnDisable
    /// and OnEnable also run.
    /// </summary>
    public void RefreshActiveContent() {
        activeContent.OnHide();
        activeContent.gameObject.SetActive(false);
        activeContent.gameObject.SetActive(true);
        activeContent.OnShow();
    }
    public void ShowDialog(string name) {
        if (name == "set_playername") {
            dialog_setPlayername.active = true;
            return;
        }
    }
    /// <summary>
    /// Dispatcher for menu button actions; unmatched actions do nothing.
    /// </summary>
    public void DoAction(string action) {
        if (action == "show_settings") {
            System_Settings.singleton.ShowSettingsWindow();
            return;
        }
        if (action == "get_gold") {
            System_Gold.singleton.ui_goldWindow.Show();
            return;
        }

        if (action == "random_game") {
            // SetupRandomPlay fills the Scene_Play settings before the Play scene is loaded.
            Scene_Play.SetupRandomPlay();

            System_LoadScreen.singleton.ShowLoadScreen();
            SceneManager.LoadScene("Play");
        }

        if (action == "quit") {
            // Time is paused around the ad request and restored before quitting.
            Time.timeScale = 0.0f;
            System_Main.ShowAd("rewardedVideo", null, true);
            Time.timeScale = 1.0f;
            Core.QuitGame();
            return;
        }

        if (action == "quick_game") {
            System_Multiplayer.RequestQuickPlay();
            System_Main.ShowAd("video", null, true);
            return;
        }

        if (action == "show_daily_rewards") {
            dialog_dailyRewards.GetComponent<DailyRewardSystem>().Show();
            return;
        }

        if (action == "cancel_looking_game") {
            System_Multiplayer.RequestLookingForGameStop();
        }

        if (action == "play_offline") {
            dialog_playerPrefs.Show();
            return;
        }
    }

    #region Network
    public void ShowMultiplayerConnectingWindow() {
        this.screen_multiplayerConnectingWindow.active = true;
    }
    public void OnMultiplayerServerListFetched(ServerInfo[] servers) {
    }
    /// <summary>
    /// The connecting window closes for every result. Only Success loads the Play scene, and
    /// requestedMapName is set from the server's map first.
    /// </summary>
    public void OnMultiplayerServerConnectionRequestResult(MultiplayerConnectionRequestResult result, ServerInfo server) {
        screen_multiplayerConnectingWindow.active = false;

        if (result == MultiplayerConnectionRequestResult.Success) {

            System_LoadScreen.singleton.ShowLoadScreen();
            Scene_Play.requestedMapName = server.map;
            SceneManager.LoadScene("Play");

            return;
        }
    }
    #endregion
}
