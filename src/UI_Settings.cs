/*
 * Options window bound to System_Settings. Awake assigns it as the system's ui_settings and starts
 * with the window, the credits dialog and the restore button hidden. Opening the window copies
 * stored values into the widgets. Widget callbacks write back through the System_Settings setters,
 * and each write fires a change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Settings : MonoBehaviour
{
    public GameObject optionsWindow;
    public Dropdown dropdown_waterQuality;
    public Dropdown dropdown_graphicsQuality;
    public Dropdown dropdown_steeringMode;
    public Slider slider_sensivity;
    public Slider slider_guiScale;
    public Slider slider_drawDistance;
    public Toggle toggle_clouds;
    public Toggle toggle_aimAssist;

    public Transform dialog_credits;
    public Transform btn_restore;

    public bool isVisible
    {
        get
        {
            return optionsWindow.active;
        }
    }

    public void ShowDialog_Credits()
    {
        dialog_credits.gameObject.SetActive(true);
    }

    /// <summary>
    /// Assigning value or isOn on Unity controls invokes their change callbacks when the value
    /// differs. If those are wired to the handlers below, refreshing stores the same value again
    /// and fires a settings event.
    /// </summary>
    public void UpdateGUIOptionsBasedOnUserSettings()
    {
        dropdown_waterQuality.value = System_Settings.singleton.GetWaterQuality();
        dropdown_graphicsQuality.value = System_Settings.singleton.GetGraphicsQuality();
        dropdown_steeringMode.value = System_Settings.singleton.GetControllingMode();
        slider_sensivity.value = System_Settings.singleton.GetSenivity();

        slider_guiScale.value = System_Settings.singleton.GetGUIScale();
        slider_drawDistance.value = System_Settings.singleton.GetDrawDistance();

        int cloudsState = System_Settings.singleton.GetCloudsState();
        // Any positive stored value counts as on; the toggle handlers store only 1 or 0.
        if (cloudsState > 0)
        {
            toggle_clouds.isOn = true;
        }
        else
        {
            toggle_clouds.isOn = false;
        }

        int aimAssistState = System_Settings.singleton.GetAimAssist();
        if (aimAssistState > 0)
        {
            toggle_aimAssist.isOn = true;
        }
        else
        {
            toggle_aimAssist.isOn = false;
        }
    }

    public void OnToggleCloudsValueChanged(bool value)
    {
        if (value)
        {
            System_Settings.singleton.SetClouds(1);
        }
        else
        {
            System_Settings.singleton.SetClouds(0);
        }
    }

    public void OnToggleAimAssistValueChanged(bool value)
    {
        if (value)
        {
            System_Settings.singleton.SetAimAssist(1);
        }
        else
        {
            System_Settings.singleton.SetAimAssist(0);
        }
    }

    public void OnSliderSensivityChanged(float value)
    {
        System_Settings.singleton.SetSenivity(value);
    }

    public void OnSliderGUIScaleChanged(float value)
    {
        System_Settings.singleton.SetGUIScale(value);
    }

    public void OnSliderDrawDistanceChanged(float value)
    {
        System_Settings.singleton.SetDrawDistance(value);
    }

    /// <summary>
    /// The dropdown index is stored directly as the level, so reordering options changes what is
    /// saved.
    /// </summary>
    public void OnDropdownWaterQualityChanged(int value)
    {
        System_Settings.singleton.SetWaterQuality(value);
    }

    public void OnDropdownGraphicsQualityChanged(int value)
    {
        System_Settings.singleton.SetGraphicsQuality(value);
    }

    public void OnDropdownControllingModeChanged(int value)
    {
        System_Settings.singleton.SetControllingMode(value);
    }

    /// <summary>
    /// Uses iaps.singleton without a null check; the restore button is hidden in Awake.
    /// </summary>
    public void RestoreIAPs()
    {
        iaps.singleton.RestorePurchases();
    }

    /// <summary>
    /// Widgets are refreshed on every open, and the credits dialog always starts closed.
    /// </summary>
    public void ShowOptionsWindow()
    {
        optionsWindow.SetActive(true);

        UpdateGUIOptionsBasedOnUserSettings();


        dialog_credits.gameObject.SetActive(false);
    }

    public void HideOptionsWindow()
    {
        optionsWindow.SetActive(false);

        dialog_credits.gameObject.SetActive(false);
    }

    void Awake()
    {
        // System_Settings.singleton is set in Load before this scene loads, so it is available
        // here.
        System_Settings.singleton.ui_settings = this;

        HideOptionsWindow();

        btn_restore.gameObject.SetActive(false);
    }
}
