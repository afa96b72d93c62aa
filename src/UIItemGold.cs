/*
 * Carries a GoldPack that RequestBuyGoldPack receives; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemGold : MonoBehaviour
{
    public GoldPack goldPack;

    void Start()
    {
        
    }


    void Update()
    {
    
    }
}
