using UnityEngine;

/// <summary>
/// Base of the local player's character component. Singleton is the last one enabled; NetGame
/// picks the look block of the connect packet by its type.
/// </summary>
public class PlayerCharacterBase : MonoBehaviour
{
    public static PlayerCharacterBase Singleton = null;

    protected void OnEnable()
    {
        Singleton = this;
    }
}
