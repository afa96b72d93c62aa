/*
 * Runs the end-of-round screens. System_GameSummary loads an additive scene whose UI_GameSummary
 * and UI_PlayerSummary register themselves into its static singleton in Awake. UI_GameSummary
 * rebuilds a sorted player table from an incoming PlayerSummary array and shows a countdown in
 * offline play. On timeout or on a button action it leaves the round by loading the Play or
 * MainMenu scene behind the load screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class System_GameSummary : ISystem
{
    public static System_GameSummary singleton = null;

    public UI_PlayerSummary ui_playerSummary = null;
    public UI_GameSummary ui_gameSummary = null;

    public System_GameSummary()
    {
    }

    public override void Load()
    {
        base.Load();

        // Set before the scene loads because the scene's summary components read this singleton in
        // their Awake.
        System_GameSummary.singleton = this;

        Core.LoadScene("Additive_GameSummary", LoadSceneMode.Additive);
    }

    public override void Unload()
    {
        base.Unload();

        Core.UnloadScene("Additive_GameSummary");

        System_GameSummary.singleton = null;
    }

    public static SystemGroup __group = SystemGroup.Game;
}

public struct PlayerSummary
{
    public string nickname;
    public int kills;
    public int rank;
    public bool bLocalPlayer;

    /// <summary>
    /// Sort key for ascending order. The local player gets -100000 so it lands first, and the
    /// others sort by rank. Example: ranks 3 and 1 plus a local player with rank 2 order as local,
    /// 1, 3.
    /// </summary>
    internal int getSortRank()
    {
        if (bLocalPlayer)
            return -100000;

        return rank;
    }
}

public class UI_GameSummary : MonoBehaviour, IFastTimerListener
{
    public GameObject window;

    public Transform playerListContent;
    public GameObject prefab_playerListItem;

    public Text txt_nextRound;
    public FastTimer roundEndTimer;

    public Text txt_title;
    public Button btn_nextRound;

    List<UI_GameSummaryListItem> playerListItems = new List<UI_GameSummaryListItem>();

    #region Public methods

    public bool isVisible
	{
        get
        {
            return window.active;
        }
	}

    /// <summary>
    /// Called when the timer made in StartRoundEndTimer expires. It leaves the match, reloads the
    /// Play scene and drops the timer reference.
    /// </summary>
    public void OnFastTimer(int id)
    {
        NetGame.onGoToMenu();

        Scene_MainMenu.startingMessage = string.Empty;

        System_LoadScreen.singleton.ShowLoadScreen();
        SceneManager.LoadScene("Play");

        roundEndTimer = null;
    }

    public void StartRoundEndTimer(float timeoutSecs)
    {
        // Online play only shows a waiting message and creates no timer. Offline, the guard below
        // stops a second call from starting another timer while one is pending.
        if (NetGame.state != NetGameState.Offline)
        {
            if (txt_nextRound != null)
            {
                txt_nextRound.text = "NEXT ROUND WILL START SOON...";
            }
            return;
        }

        if (roundEndTimer != null)
            return;

        roundEndTimer = Module_FastTimer.Singleton.CreateTimer(this, 0, false, timeoutSecs);
    }

    public void OnGameSummaryPlayerListReceived(PlayerSummary[] list)
    {
        if (NetGame.state != NetGameState.Offline)
        {
            if (btn_nextRound != null)
            {
                btn_nextRound.gameObject.active = false;
            }
        }
        else
        {
            if (btn_nextRound != null)
            {
                btn_nextRound.gameObject.active = true;
            }
        }

        // Array.Sort reorders the caller's array in place by getSortRank, so the rows below follow
        // that order with the local player on top.
        Array.Sort<PlayerSummary>(list, delegate(PlayerSummary x, PlayerSummary y)
        {
            return x.getSortRank().CompareTo(y.getSortRank());
        });

        // Remove old stuff
        for (int i = playerListItems.Count - 1; i >= 0; i--)
        {
            // Destroys each previous row GameObject, walking backwards so that removing from
            // playerListItems does not shift the items still to visit.
            var item = playerListItems[i];
            playerListItems.Remove(item);
            GameObject.Destroy(item.gameObject);
            item = null;
        }
        playerListItems.Clear();

        // Add new stuffs
        AddPlayerListItem("NICKNAME", "KILLS", "RANK");

        // A header row was added just before this loop, and AddPlayerListItem styles it because
        // its nickname text is "NICKNAME". The loop then adds one row per sorted entry.
        for (int i = 0; i < list.Length; i++)
        {
            PlayerSummary iPlayerSummary = list[i];
            AddPlayerListItem(iPlayerSummary.nickname.ToString(), iPlayerSummary.kills.ToString(), iPlayerSummary.rank.ToString(), iPlayerSummary.bLocalPlayer);
        }
    }

    void Update()
    {
        if (NetGame.state == NetGameState.Offline)
        {
            // Offline only: while the window is visible and a timer runs, shows the whole seconds
            // left, truncated by the int cast, so 4.7 displays as 4.
            if (roundEndTimer != null && isVisible)
            {
                txt_nextRound.text = "NEXT ROUND STARTS IN " + ((int)roundEndTimer.left).ToString();
            }
        }
    }

    #endregion

    public void AddPlayerListItem(string nickname, string kills, string rank, bool isLocalPlayer = false)
    {
        GameObject goListItem = GameObject.Instantiate(prefab_playerListItem) as GameObject;
        goListItem.transform.SetParent(playerListContent, false);
        goListItem.transform.localScale = new Vector3(1, 1, 1);
        goListItem.active = true;

        var item = goListItem.GetComponent<UI_GameSummaryListItem>();
        item.kills.text = kills;
        // Rank gets a "#" prefix, so rank 3 shows "#3" and the header shows "#RANK".
        item.rank.text = "#" + rank;
        item.nickname.text = nickname;

        // Header styling is picked by text, so any row whose nickname is exactly "NICKNAME" gets
        // it: background (1, 0.18, 0) and white labels.
        if (nickname == "NICKNAME")
        {
            goListItem.GetComponent<Image>().color = new Color((float)255 / 255, (float)47 / 255, (float)0 / 255);
            item.kills.GetComponent<Text>().color = new Color((float)255 / 255, (float)255 / 255, (float)255 / 255);
            item.rank.GetComponent<Text>().color = new Color((float)255 / 255, (float)255 / 255, (float)255 / 255);
            item.nickname.GetComponent<Text>().color = new Color((float)255 / 255, (float)255 / 255, (float)255 / 255);
        }

        if (isLocalPlayer)
        {
            item.kills.GetComponent<Text>().color = new Color((float)255 / 255, (float)255 / 255, (float)255 / 255);
            item.rank.GetComponent<Text>().color = new Color((float)255 / 255, (float)255 / 255, (float)255 / 255);
            item.nickname.GetComponent<Text>().color = new Color((float)255 / 255, (float)255 / 255, (float)255 / 255);
        }

        playerListItems.Add(item);
    }

    public void DoAction(string name)
    {
        // Only "menu" and "restart" are handled, and other names do nothing. Restart regenerates
        // the random play settings first when random games are enabled, then reloads Play.
        if (name == "menu")
        {
            NetGame.onGoToMenu();

            Scene_MainMenu.startingMessage = string.Empty;

            System_LoadScreen.singleton.ShowLoadScreen();
            SceneManager.LoadScene("MainMenu");
            return;
        }

        if (name == "restart")
        {
            NetGame.onGoToMenu();

            Scene_MainMenu.startingMessage = string.Empty;

            if (Scene_Play.prefs_singleplayer_bRandomGame)
                Scene_Play.SetupRandomPlay();

            System_LoadScreen.singleton.ShowLoadScreen();
            SceneManager.LoadScene("Play");
            return;
        }
    }

    void Awake()
    {
        // Requires System_GameSummary.singleton to be set already, which Load does before loading
        // this scene. The window starts hidden.
        System_GameSummary.singleton.ui_gameSummary = this;
        Hide();
    }

    public void Hide()
    {
        window.SetActive(false);
    }

    void ShowLateVideoAdd()
    {
        System_Main.ShowAd("video");
    }

    public bool Show(string title)
    {
        // Returns false with no side effects if the window is already shown, so repeated calls
        // neither close GUIs nor queue another ad.
        if (isVisible)
            return false;

        txt_title.text = title.ToUpper();

        Scene_Play.CloseAllImportantGUIs();

        // Invoke calls ShowLateVideoAdd by method name 0.5 s later, so renaming that method breaks
        // this call.
        Invoke("ShowLateVideoAdd", 0.5f);

        if (System_HUD.singleton != null)
        {
            System_HUD.singleton.uiHud.SetSpecMode(false);
        }

        window.SetActive(true);
        return true;
    }
}
