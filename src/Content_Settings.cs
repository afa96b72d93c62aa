/*
 * Menu page that opens the shared settings window when shown and closes it when hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Content_Settings : IContent {
    public override void OnShow() {
        System_Settings.singleton.ShowSettingsWindow();
    }

    public override void OnHide() {
        System_Settings.singleton.HideSettingsWindow();
    }
}
