/*
 * Holds the three labels that AddPlayerListItem fills and colours for each row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_GameSummaryListItem : MonoBehaviour
{
	public Text nickname;
	public Text kills;
	public Text rank;
}
