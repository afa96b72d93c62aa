/*
 * Game system that owns the main menu. Load creates the event handler list and the singleton, then
 * additively loads the menu scene chosen by project type. OnReady can start a pending server
 * connection, and Unload unloads the scene and clears the shared state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_MainMenu : ISystem {
    public static SystemGroup __group = SystemGroup.Game;

    public static System_MainMenu singleton;

    public string menuSceneName;
    public UI_MainMenu ui_mainMenu;

    public EventHandlers<IListener_MainMenu> eventHandlers;

    #region Events
    /// <summary>
    /// Notifies each registered IListener_MainMenu of the new page, in list order.
    /// </summary>
    public void Trigger_OnMainMenuContentChanged(IContent newContent) {
        for (int i = 0; i < eventHandlers.Count; i++) {
            eventHandlers[i].OnMainMenuContentChanged(newContent);
        }
    }
    #endregion

    #region SYSTEM FUNCTIONS
    public override void Load() {
        base.Load();

        // The handlers and the singleton are set before the scene load because the menu UI reaches
        // System_MainMenu.singleton in its Awake and on every page change.
        eventHandlers = new EventHandlers<IListener_MainMenu>();

        singleton = this;

        if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale) {
            menuSceneName = "Additive_MainMenu_Old";
        } else {
            menuSceneName = "Additive_MainMenu_New";
        }

        Core.LoadScene(menuSceneName, LoadSceneMode.Additive);
        Debug.Log("System_MainMenu:Load=" + Time.frameCount);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    public override void OnReady() {
        base.OnReady();

		System_Water.SetWaterLevel(-1.9f);

		/// Open with specified server
		var info = Scene_MainMenu.onStartConnectTo;
		// The flag is cleared before connecting, so a later return to the menu does not connect
		// again.
		if (Scene_MainMenu.bOnStartConnectTo) {
			Scene_MainMenu.bOnStartConnectTo = false;

            System_MainMenu.singleton.ui_mainMenu.ShowMultiplayerConnectingWindow();

            System_Multiplayer.RequestConnectToServer(info);
		}

	}
    public override void Unload() {
        base.Unload();

        Core.UnloadScene(menuSceneName);

        eventHandlers = null;
        singleton = null;
    }
    #endregion
}
