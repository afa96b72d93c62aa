/*
 * Game-group system that additively loads the Additive_DbgTxt scene and forwards debug text to the
 * UI_DbgTxt that registers itself in ui_dbgTxt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_DbgTxt : ISystem
{
    public static System_DbgTxt singleton;
    public UI_DbgTxt ui_dbgTxt;
    public static SystemGroup __group = SystemGroup.Game;


    public override void Load()
    {
        base.Load();
        // UI_DbgTxt.Awake registers itself through this singleton, so it is set before that
        // scene's objects wake.
        singleton = this;
        Core.LoadScene("Additive_DbgTxt", LoadSceneMode.Additive);
    }

                
    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_DbgTxt");
        singleton = null;
    }


    public static void AddDbgTxt(string text)
    {
        // A no-op while the system is not loaded.
        if (singleton != null)
            singleton.ui_dbgTxt.AddDbgTxt(text);
    }
}
