/*
 * Game group system that additively loads the pause menu scene in Load and unloads it in Unload.
 * It exposes itself through singleton and forwards show, hide and toggle to ui_pauseMenu, which
 * the scene's UI_PauseMenu assigns in its Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class System_PauseMenu : ISystem
{
    public static new SystemGroup __group = SystemGroup.Game;

    public UI_PauseMenu ui_pauseMenu;

    public static System_PauseMenu singleton;

    public override void Load()
    {
        base.Load();

        singleton = this;

        Core.LoadScene("Additive_PauseMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public void ShowPauseMenu()
    {
        // ui_pauseMenu stays null until the loaded scene's UI_PauseMenu has woken, so these calls
        // need that scene in place.
        ui_pauseMenu.Show();
    }

    public void HidePauseMenu()
    {
        ui_pauseMenu.Hide();
    }

    public void TogglePuaseMenu()
    {
        ui_pauseMenu.Toggle();
    }

    public override void Unload()
    {
        base.Unload();

        Core.UnloadScene("Additive_PauseMenu");

        singleton = null;
    }
}
