/*
 * A personal end-of-round panel that registers into System_GameSummary.singleton on Awake and
 * starts hidden. Show fills kills, rank, title and subtitle, but does nothing while the game
 * summary is visible. DoAction handles "spectacor", returning to the menu and reloading Play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_PlayerSummary : MonoBehaviour
{
    public GameObject window;

    public Text txt_kills;
    public Text txt_rank;

    public Text txt_title;
    public Text txt_subtitle;

    #region Public methods

    public bool isVisible
	{
        get
        {
            return window.active;
        }
	}

    #endregion

    void Awake()
    {
        System_GameSummary.singleton.ui_playerSummary = this;
        Hide();
    }

    public void Show(int rank, int maxRank, int kills, string title, string subtitle)
    {
        if (System_GameSummary.singleton.ui_gameSummary != null && System_GameSummary.singleton.ui_gameSummary.isVisible)
            return;

        Scene_Play.CloseAllImportantGUIs();

        if (System_HUD.singleton != null)
        {
            System_HUD.singleton.uiHud.SetSpecMode(false);
        }

        txt_kills.text = kills.ToString();
        // Rank shows against the total, so rank 3 of 20 reads "3/20".
        txt_rank.text = rank.ToString() + "/" + maxRank.ToString();

        txt_title.text = title;
        txt_subtitle.text = subtitle;

        window.SetActive(true);

        // Called by method name through Invoke, 0.5 s after the panel opens.
        Invoke("ShowLateVideoAdd", 0.5f);
    }

    void ShowLateVideoAdd()
    {
        System_Main.ShowAd("video");
    }

    public void DoAction(string name)
    {
        // "spectacor" shows an ad at once, starts spectator mode and hides the panel. Unknown
        // names do nothing.
        if (name == "spectacor")
        {
            System_Main.ShowAd("video");

            PlayerCharacter.Singleton.startSpectator();

            Hide();
            return;
        }

        if (name == "menu")
        {
            NetGame.onGoToMenu();

            Scene_MainMenu.startingMessage = string.Empty;

            System_LoadScreen.singleton.ShowLoadScreen();
            SceneManager.LoadScene("MainMenu");
            return;
        }

        // Unlike the game summary's restart, no random-play setup runs before Play reloads.
        if (name == "restart")
        {
            NetGame.onGoToMenu();

            Scene_MainMenu.startingMessage = string.Empty;
            
            System_LoadScreen.singleton.ShowLoadScreen();
            SceneManager.LoadScene("Play");
            return;
        }
    }

    public void Hide()
    {
        window.SetActive(false);
    }
}
