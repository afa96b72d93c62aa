/*
 * Menu page that shows the upgrades UI when shown and hides it when hidden, delegating both to
 * System_Upgrades.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Content_Upgrades : IContent {

    public override void OnShow() {
        System_Upgrades.singleton.uiUpgrades.Show();
    }

    public override void OnHide() {
        System_Upgrades.singleton.uiUpgrades.Hide();
    }
}
