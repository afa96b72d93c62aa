/*
 * Game-group system whose Load sets the singleton and additively loads the Additive_Clouds scene;
 * Unload unloads that scene and clears the singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class System_Clouds : ISystem
{
    public static System_Clouds singleton;
    public static SystemGroup __group = SystemGroup.Game;


    public override void Load()
    {
        base.Load();
        singleton = this;
        Core.LoadScene("Additive_Clouds", LoadSceneMode.Additive);
    }


    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_Clouds");
        singleton = null;
    }
}
