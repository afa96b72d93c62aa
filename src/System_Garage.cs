/*
 * Loads one of two additive garage scenes, chosen by project type, and unloads it again on Unload.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class System_Garage : ISystem
{
    public static System_Garage singleton = null;

    public string garageName;

    public System_Garage()
    {
    }

    public override void Load()
    {
        base.Load();
        System_Garage.singleton = this;

        if (CurrentProjectType.type == ProjectType.UgandanKnucklesBattleRoyale)
        {
            garageName = "Additive_Garage_UK";
        }
        else
            garageName = "Additive_Garage";

        // The chosen name is stored so that Unload removes the same scene Load opened.
        Core.LoadScene(garageName, LoadSceneMode.Additive);
    }

    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene(garageName);
        System_Garage.singleton = null;
    }

    public static SystemGroup __group = SystemGroup.Game;
}
