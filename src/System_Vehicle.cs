/*
 * Loads the additive vehicle-system scene while this system is active and exposes the instance
 * through a static singleton that is cleared again on unload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_Vehicle : ISystem
{
    public static System_Vehicle singleton;
    public static SystemGroup __group = SystemGroup.Game;
    
    public override void Load()
    {
        base.Load();
        System_Vehicle.singleton = this;
        Core.LoadScene("Additive_VehicleSystem", LoadSceneMode.Additive);
    }
    
    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_VehicleSystem");
        System_Vehicle.singleton = null;
    }
}
