/*
 * Holds one day's reward tile: its day number, its gold amount, and the UI elements that
 * DailyRewardSystem fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : MonoBehaviour {

    public int day;
    public int amount;

    public GameObject Checkmark;
    public Text TxtAmount;
    public Text TxtDay;
	
}
