/*
 * Loads an additive scene whose UI_LoadScreen registers itself on the system in Awake and starts
 * hidden. ShowLoadScreen and HideLoadScreen then toggle that object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_LoadScreen : ISystem
{
    public static System_LoadScreen singleton;
    public static SystemGroup __group = SystemGroup.Game;

    public UI_LoadScreen loadScreen;

    public override void Load() {
        base.Load();
        // singleton must be set before the scene loads, because UI_LoadScreen.Awake reads it.
        singleton = this;
        Core.LoadScene("Additive_LoadScreen", LoadSceneMode.Additive);
    }

    public void ShowLoadScreen() {
        singleton.loadScreen.gameObject.SetActive(true);
    }

    public void HideLoadScreen() {
        singleton.loadScreen.gameObject.SetActive(false);
    }

    public override void Unload() {
        base.Unload();
        Core.UnloadScene("Additive_LoadScreen");
        singleton = null;
    }
}
public class UI_LoadScreen : MonoBehaviour
{
    void Awake() {
        System_LoadScreen.singleton.loadScreen = this;
        gameObject.SetActive(false);
    }
}
