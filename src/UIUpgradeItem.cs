/*
 * One row of the upgrades window: it holds the upgrade key, display range and reward increase, and
 * forwards its buttons to the owning window or straight to System_Upgrades.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIUpgradeItem : MonoBehaviour
{
    public string key = string.Empty;
    public float min = 0;
    public float max = 100000;
    public float incresVal = 0;
    public Text title;
    public Text value;
    public UIUpgrades owner;
    public Image fracBar;
    public Button resetBtn;
    
    public void Clicked()
    {
        this.owner.RequestRewardedIncreseUpgrade(this);
    }
    
    private void Awake()
    {
        this.resetBtn.gameObject.SetActive(false);
    }
    
    public void ClickedReset()
    {
        System_Upgrades.SetUpgradeValue(this.key, 0);
    }
}
