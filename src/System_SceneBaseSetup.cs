/*
 * Game group system whose only work is loading "Additive_BaseSceneSetup" additively in Load and
 * unloading it in Unload, each after the base call.
 */
using UnityEngine;
using UnityEngine.UI;

public class System_SceneBaseSetup : ISystem
{
    public static new SystemGroup __group = SystemGroup.Game;
    public static System_MainMenu singleton;

    public override void Load()
    {
        base.Load();

        Core.LoadScene("Additive_BaseSceneSetup", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public override void Unload()
    {
        base.Unload();

        Core.UnloadScene("Additive_BaseSceneSetup");
    }
}
