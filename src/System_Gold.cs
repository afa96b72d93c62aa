/// <summary>
/// Keeps the player's gold balance in System_SimplyData under the key held in goldKeyName. GiveGold
/// ignores zero, adds the amount and plays the window's gold sound at the main camera. TryTakeGold
/// refuses and shows a notice when the balance would go negative. Load opens the gold UI scene,
/// whose UI_GoldWindow registers itself into the singleton.
/// </summary>
public class System_Gold : ISystem
{
    public UI_GoldWindow ui_goldWindow = null;

    public static System_Gold singleton = null;

    private static string goldKeyName = "gametimestamp";

    public System_Gold() : base()
    {
    }

    public static void GiveGold(int amount, float volumeSound = 1.0f)
    {
        if (amount == 0)
            return;


        int oldSavedGold = System_SimplyData.GetInt(goldKeyName);

        System_SimplyData.SetInt(goldKeyName, oldSavedGold + amount);


        // Whenever a main camera exists, the sound needs singleton.ui_goldWindow, which
        // UI_GoldWindow.Awake sets.
        if (UnityEngine.Camera.main != null)
            UnityEngine.AudioSource.PlayClipAtPoint(singleton.ui_goldWindow.receivedGoldSound, UnityEngine.Camera.main.transform.position, volumeSound);
    }

    public static bool TryTakeGold(int amount)
    {
        int oldSavedGold = System_SimplyData.GetInt(goldKeyName);
        int newSavedGold = oldSavedGold - amount;

        // Example: with a balance of 30, taking 50 gives -20, so nothing is saved and the method
        // returns false.
        if (newSavedGold < 0)
        {
            System_UINotification.SafeShow("Not enough gold!");
            return false;
        }

        System_SimplyData.SetInt(goldKeyName, newSavedGold);
        return true;
    }

    public static int GetGold()
    {
        return System_SimplyData.GetInt(goldKeyName);
    }

    public override void Load()
    {
        base.Load();
        
        Core.LoadScene("Additive_UIGold", UnityEngine.SceneManagement.LoadSceneMode.Additive);
        System_Gold.singleton = this;
    }

    public override void OnReady()
    {
        base.OnReady();
    }

    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_UIGold");

        System_Gold.singleton = null;
    }

    public static SystemGroup __group = SystemGroup.Game;
}
