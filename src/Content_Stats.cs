/*
 * Menu page listing lifetime statistics as label and value rows. Awake creates one row per listed
 * StatCode from a prefab and fills it from System_Main.GetStat. Each time the page is shown,
 * Refresh rereads every value, so the rows include stats gained after the rows were created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Content_Stats : IContent {
    public GameObject window;
    public GameObject prefab_tabItem;
    public Transform contentTransform;

    /// <summary>
    /// Rows in creation order; each row keeps its StatCode so that Refresh can query the stat
    /// again.
    /// </summary>
    public List<UIStatItem> uiStatsList;


    void Awake() {
        AddTabItem("Kills", StatCode.Kills);
        AddTabItem("Deaths", StatCode.Deaths);
        AddTabItem("Total Damage Inflicted", StatCode.TotalDamageInflicted);
        AddTabItem("Total Damage Taken", StatCode.TotalDamageTaken);
        AddTabItem("Burned Enemies", StatCode.BurnedEnemies);
        AddTabItem("Exploded Enemies", StatCode.ExplodedEnemies);
        AddTabItem("Times You Got Bit", StatCode.ZombifiedTimes);
        AddTabItem("Times You Bit Other", StatCode.InfectedOtherTimes);
        AddTabItem("Killed With Fists", StatCode.KilledWithFists);
        AddTabItem("Enemies Ran Over With Tank", StatCode.EnemiesRanOverWithTank);

        AddTabItem("Tank Repairs Done", StatCode.TankRepairsDone);

        // The label is built from PlayerCharacter.getQueenName once, at Awake time.
        AddTabItem($"{PlayerCharacter.getQueenName()}s Summoned", StatCode.QueensSummoned);
    }


    public void AddTabItem(string key, StatCode keyCode) {
        // The clone is activated and parented without keeping its world position, so it lays out
        // under contentTransform; its scale is then reset to one.
        var statItem = GameObject.Instantiate(prefab_tabItem).GetComponent<UIStatItem>();

        statItem.gameObject.SetActive(true);
        statItem.transform.SetParent(contentTransform, false);

        statItem.keyCode = keyCode;
        statItem.key.text = key;
        statItem.value.text = System_Main.GetStat(keyCode).ToString();
        statItem.transform.localScale = Vector3.one;

        uiStatsList.Add(statItem);
    }
    public void Refresh() {
        foreach (var item in uiStatsList) {
            item.value.text = System_Main.GetStat(item.keyCode).ToString();
        }
    }

    public override void OnShow() {
        Refresh();
    }

    public override void OnHide() {

    }
}
