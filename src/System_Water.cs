/*
 * Game system that loads the additive water scene and gives static access to its water manager
 * through a singleton. The singleton is set on Load and cleared on Unload. The manager registers
 * itself when that scene wakes; until then the static helpers do nothing or report no water.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class System_Water : ISystem
{
    public static SystemGroup __group = SystemGroup.Game;

    public static System_Water singleton; 

    public Water_Manager waterManager;

    public override void Load()
    {
        base.Load();
        singleton = this;

        Core.LoadScene("Additive_Water", LoadSceneMode.Additive);
    }

    public static void SetWaterLevel(float level)
    {
        if(singleton != null)
        {
            if (singleton.waterManager != null)
            {
                singleton.waterManager.waterLevel = level;
                // Repositions the plane at once instead of waiting for the manager's next Update.
                singleton.waterManager.updateWaterPosition();
            }
        }
    }

    public override void Unload()
    {
        base.Unload();

        Core.UnloadScene("Additive_Water");

        singleton = null;
    }

    internal static bool isWaterEnabled()
    {
        if (singleton == null) return false;
        if (singleton.waterManager == null) return false;
        return true; 
    }

    internal static float getWaterLevel()
    {
        // -99999 is the sentinel level reported when no manager is registered.
        if (singleton == null) return -99999f;
        if (singleton.waterManager == null) return -99999f;
        return singleton.waterManager.waterLevel;
    }
}
