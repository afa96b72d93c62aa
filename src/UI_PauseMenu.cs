/*
 * Pause menu window living in the additive pause scene. Awake assigns it to
 * System_PauseMenu.singleton, so that system must be loaded first, and sets which buttons show.
 * Show and Toggle close other play windows when the menu opens. DoAction dispatches button names:
 * "resume" hides the menu, "remove_ads" buys per project type, "options" opens settings and "rate"
 * opens rating. "menu" and "restart_play" leave the network game and load a scene behind the load
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_PauseMenu : MonoBehaviour
{
    public GameObject window;

    public bool isVisible
    {
        get
        {
            return window.active;
        }
    }

    public void Show()
    {
        window.SetActive(true);

        Scene_Play.CloseAllWindowsForPause();
    }

    public void Hide()
    {
        window.SetActive(false);
    }

    public void Toggle()
    {
        // The new state is checked after flipping, so other windows close only when the menu
        // opens.
        window.SetActive(!window.active);
        if (isVisible)
        {
            Scene_Play.CloseAllWindowsForPause();
        }
    }


    public Transform[] onlyDevButtons;
    public Transform restartButton;
    public GameObject btn_removeAds;
    public GameObject btn_rate;

    void Awake()
    {
        // Needs System_PauseMenu.singleton already set, which its Load does before loading this
        // scene.
        System_PauseMenu.singleton.ui_pauseMenu = this;

        if (System_Main.IsSinglePlayer())
        {
            restartButton.gameObject.SetActive(true);
        }
        else
        {
            restartButton.gameObject.SetActive(false);
        }

        // btn_rate is optional; restartButton and btn_removeAds have no null check and must be
        // assigned.
        if (btn_rate != null)
        {
            if (UI_MainMenu.bIsReleased)
            {
                btn_rate.SetActive(true);
            }
            else
            {
                btn_rate.SetActive(false);
            }
        }

        // Hidden regardless, though DoAction still handles "remove_ads" when it is invoked.
        btn_removeAds.gameObject.SetActive(false);
    }

    public void DoAction(string name)
    {
        // Has no return, so it falls through the later checks, none of which match.
        if (name == "resume")
        {
            Hide();
        }

        // Nothing is bought when no IAP singleton exists; the action returns either way.
        if (name == "remove_ads")
        {
            if (iaps.singleton != null)
            {
                if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
                {
                    iaps.singleton.BuyProductID("com.pp.bruk.unlock_full_version");
                }
                else if (CurrentProjectType.type == ProjectType.SurvivalBattleRoyale)
                {
                    iaps.singleton.BuyProductID("com.pp.og.unlock_full_version");
                }
                else if (CurrentProjectType.type == ProjectType.BlockyBattleRoyale)
                {
                    iaps.singleton.BuyProductID("com.pp.bbr.unlock_full_version");
                }
                else if (CurrentProjectType.type == ProjectType.TABSBattleRoyale)
                {
                    // For this project type the product depends on the target game; the two checks
                    // are separate ifs.
                    if (System_Main.targetGame == TargetGame.SBR)
                    {
                        iaps.singleton.BuyProductID("com.pp.og.unlock_full_version");
                    }

                    if (System_Main.targetGame == TargetGame.TABG)
                    {
                        iaps.singleton.BuyProductID("com.pp.gamesim.unlock_full_version");
                    }
                }
            }
            return;
        }

        // Order matters: leave the network game, clear the starting message, show the load screen,
        // then load MainMenu, which replaces the current scenes.
        if (name == "menu")
        {
            NetGame.onGoToMenu();

            Scene_MainMenu.startingMessage = string.Empty;

            System_LoadScreen.singleton.ShowLoadScreen();

            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");

            return;
        }

        if (name == "options")
        {
            System_Settings.singleton.ShowSettingsWindow();

            return;
        }

        if (name == "rate")
        {
            System_Main.OpenRate();
            return;
        }

        // Same steps as "menu", but reloads Play to start a new round.
        if (name == "restart_play")
        {
            NetGame.onGoToMenu();

            Scene_MainMenu.startingMessage = string.Empty;

            System_LoadScreen.singleton.ShowLoadScreen();

            UnityEngine.SceneManagement.SceneManager.LoadScene("Play");

            return;
        }
    }
}
