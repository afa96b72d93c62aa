/*
 * Stores user settings as named values in System_SimplyData and broadcasts every change. Each
 * setter writes its key, then passes that same key to Trigger_OnSettingsChanged; listeners such as
 * the camera and canvas updaters filter by it. Load publishes singleton and loads the settings UI
 * scene. OnReady flags the first launch and writes defaults once. Unload clears singleton and the
 * listener list. GUI reference resolution and canvas scale are derived from gui_scale.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class System_Settings : ISystem
{
    public static new SystemGroup __group = SystemGroup.Game;
    public static System_Settings singleton;

    public UI_Settings ui_settings;

    /// <summary>
    /// Static so listeners can register before the system loads; Unload clears it.
    /// </summary>
    public static EventHandlers<IListener_Settings> eventHandlers = new EventHandlers<IListener_Settings>();

    /// <summary>
    /// Setters call this after storing, so a listener that reads the value back through a getter
    /// sees the new one.
    /// </summary>
    public void Trigger_OnSettingsChanged(string name)
    {
        for (int i = 0; i < eventHandlers.Count; ++i)
        {
            eventHandlers[i].OnSettingsChanged(name);
        }
    }

    public void ShowSettingsWindow()
    {
        ui_settings.ShowOptionsWindow();
    }

    public void HideSettingsWindow()
    {
        ui_settings.HideOptionsWindow();
    }

    /// <summary>
    /// Key strings must match what listeners compare against, such as "draw_dist" and "gui_scale".
    /// </summary>
    public void SetWaterQuality(int lvl)
    {
        System_SimplyData.SetInt("water_quality", lvl);
        Trigger_OnSettingsChanged("water_quality");
    }

    public void SetGraphicsQuality(int lvl)
    {
        System_SimplyData.SetInt("graphics_quality", lvl);
        Trigger_OnSettingsChanged("graphics_quality");
    }

    public void SetControllingMode(int mode)
    {
        System_SimplyData.SetInt("controll_mode", mode);
        Trigger_OnSettingsChanged("controll_mode");
    }

    public void SetDrawDistance(float frac)
    {
        System_SimplyData.SetFloat("draw_dist", frac);
        Trigger_OnSettingsChanged("draw_dist");
    }

    public void SetGUIScale(float frac)
    {
        System_SimplyData.SetFloat("gui_scale", frac);
        Trigger_OnSettingsChanged("gui_scale");
    }

    public void SetSenivity(float frac)
    {
        System_SimplyData.SetFloat("sensivity", frac);
        Trigger_OnSettingsChanged("sensivity");
    }

    public void SetClouds(int state)
    {
        System_SimplyData.SetInt("clouds", state);
        Trigger_OnSettingsChanged("clouds");
    }

    public void SetAimAssist(int state)
    {
        System_SimplyData.SetInt("aim_assist", state);
        Trigger_OnSettingsChanged("aim_assist");
    }

    public int GetCloudsState()
    {
        return System_SimplyData.GetInt("clouds");
    }

    public int GetAimAssist()
    {
        return System_SimplyData.GetInt("aim_assist");
    }

    public int GetWaterQuality()
    {
        return System_SimplyData.GetInt("water_quality");
    }
    public int GetGraphicsQuality()
    {
        return System_SimplyData.GetInt("graphics_quality");
    }

    public int GetControllingMode()
    {
        return System_SimplyData.GetInt("controll_mode");
    }

    public float GetDrawDistance()
    {
        return System_SimplyData.GetFloat("draw_dist");
    }

    public float GetGUIScale()
    {
        return System_SimplyData.GetFloat("gui_scale");
    }

    /// <summary>
    /// Interpolates linearly from a minimum size at scale 0 to 1000x800 at scale 1. The minimum is
    /// 800x600 on mobile and 900x700 elsewhere; values outside 0..1 extrapolate.
    /// </summary>
    public Vector2 GetGUIReferenceResolution()
    {
        float scale = GetGUIScale();

        float minimum_w = 800;
        float minimum_h = 600;
        if (!Core.IsMobile())
        {
            minimum_w = 900;
            minimum_h = 700;
        }

        float maximum_w = 1000;
        float maximum_h = 800;

        // Example: mobile at scale 0.6 gives 800 + 200 * 0.6 = 920 wide and 600 + 200 * 0.6 = 720
        // high.
        float w = minimum_w + (maximum_w - minimum_w) * scale;
        float h = minimum_h + (maximum_h - minimum_h) * scale;

        return new Vector2(w, h);
    }

    /// <summary>
    /// Both branches equal Screen.height divided by the reference height. Example: 1080 over 700
    /// gives 1 + 380 / 700, about 1.54, and 600 over 700 gives about 0.86.
    /// </summary>
    public float GetCanvasScalerScreenScale()
    {
        float curScreenH = Screen.height;
        float curGuiRefH = GetGUIReferenceResolution().y;

        // we're bigger than reference size
        if (curScreenH > curGuiRefH)
        {
            float transFrac = (curScreenH - curGuiRefH) / curGuiRefH;

            return 1 + transFrac;
        }
        else
        {
            // smaller screen mean smaller UI
            return curScreenH / curGuiRefH;
        }
    }

    public float GetSenivity()
    {
        return System_SimplyData.GetFloat("sensivity");
    }


    void SetSettingsVersion(int newVersion)
    {
        System_SimplyData.SetInt("ver_settings", newVersion);
    }

    int GetSettingsVersion()
    {
        return System_SimplyData.GetInt("ver_settings");
    }

    /// <summary>
    /// True only in the session where the stored "1play" value was 0; OnReady then stores 1, so
    /// later sessions leave it false.
    /// </summary>
    public static bool is1Play = false;

    public override void Load()
    {
        base.Load();

        singleton = this;

        Core.LoadScene("Additive_Settings", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public override void OnReady()
    {
        base.OnReady();

        // Runs in OnReady, after Load has set singleton, so the setters below can notify
        // listeners.
        if (System_SimplyData.GetInt("1play") == 0)
        {
            is1Play = true;
            System_SimplyData.SetInt("1play", 1);
        }

        int settingsVer = GetSettingsVersion();
        // Defaults are written only while the stored version is below 1. The SetSettingsVersion(1)
        // at the end keeps them from overwriting user choices on later launches. Each setter also
        // fires a change event.
        if (settingsVer < 1)
        {
            // defaults to consider in-game
            SetDrawDistance(0.3f);

            // iPad device models start at GUI scale 0.6, everything else at 0.
            if (SystemInfo.deviceModel.Contains("iPad"))
            {
                SetGUIScale(0.6f);
            } else {
                SetGUIScale(0.0f);
            }

            SetGraphicsQuality(4);
            SetSenivity(0.25f);
            SetClouds(1);
            SetAimAssist(1);
            SetControllingMode(1);
            SetClouds(1);

            // update settigns version!
            SetSettingsVersion(1);
        }
    }

    public override void Unload()
    {
        base.Unload();

        singleton = null;

        Core.UnloadScene("Additive_Settings");

        // The static list outlives the system. Components that stay enabled across this clear are
        // not notified again until their OnEnable registers them anew.
        eventHandlers.Clear();
    }
}
