/*
 * Shows one stat row; its reset button starts hidden, and a reset sets the stat to zero and
 * refreshes the stats content.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIStatItem : MonoBehaviour
{
	public StatCode keyCode;

	public Text key;
	public Text value;
	public Button resetBtn;

	private void Awake()
	{
		resetBtn.gameObject.SetActive(false);
	}

	public void ClickedReset()
	{
		System_Main.SetStat(keyCode, 0);
		UnityEngine.GameObject.Find("Content_Stats").GetComponent<Content_Stats>().Refresh();
	}
}
