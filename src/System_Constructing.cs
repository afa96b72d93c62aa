/*
 * Game-group system that additively loads the Additive_ConstructingSystem scene on Load and
 * unloads it on Unload, setting and clearing the static singleton alongside.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_Constructing : ISystem
{
    public static System_Constructing singleton;
    public static SystemGroup __group = SystemGroup.Game;


    public override void Load()
    {
        base.Load();
        singleton = this;
        Core.LoadScene("Additive_ConstructingSystem", LoadSceneMode.Additive);
    }


    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_ConstructingSystem");
        singleton = null;
    }
}
