/*
 * Keeps one of two water planes, chosen by the water quality setting, under the camera at
 * waterLevel. Awake registers with System_Water.singleton, so the water system must already be
 * loaded when this object wakes. A change to water quality or draw distance reselects and rescales
 * the plane. Every frame the plane follows the camera horizontally and is flipped when the camera
 * is below the surface.
 */
using UnityEngine;

public class Water_Manager : MonoBehaviour, IListener_Settings
{
    public GameObject water_simply;
    public GameObject water_pro;

    GameObject activeWater;

    public float waterLevel = 24.2f;

    void OnEnable()
    {
        System_Settings.eventHandlers.AddHandler(this);
    }

    void OnDisable()
    {
        System_Settings.eventHandlers.RemoveHandler(this);
    }

    public void OnSettingsChanged(string name)
    {
        if (name == "draw_dist" || name == "water_quality")
        {
            UpdateWaterQuality();
        }
    }

    internal void destroyManagerAndWaters()
    {
        // Sends the level to -9999 before destroying; SetWaterLevel also repositions activeWater.
        System_Water.SetWaterLevel(-9999f);

        if (water_pro != null)
        {
            Destroy(water_pro.gameObject);
        }

        if (water_simply != null)
        {
            Destroy(water_simply.gameObject);
        }

        Destroy(this.gameObject);
    }

    void Awake()
    {
        System_Water.singleton.waterManager = this;
        UpdateWaterQuality();
    }

    public void updateWaterPosition()
    {
        Vector3 camPos;
        if (Camera.main != null)
        {
            camPos = Camera.main.transform.position;
        }
        else
        {
            camPos = Vector3.zero;
        }

        Vector3 waterPos = camPos;
        waterPos.y = waterLevel;


        // activeWater is chosen by UpdateWaterQuality in Awake, before any Update.
        activeWater.transform.position = waterPos;

        if(camPos.y < waterPos.y)
        {
            // Rotating 180 degrees about X shows the surface from below while the camera is under
            // water.
            activeWater.transform.rotation = Quaternion.Euler(180f, 0f, 0f);
        }
        else
        {
            activeWater.transform.rotation = Quaternion.identity;
        }
    }

    void Update()
    {
        updateWaterPosition();
    }

    void UpdateWaterQuality()
    {
        int waterQuality = System_Settings.singleton.GetWaterQuality();

        if (activeWater != null)
        {
            activeWater.SetActive(false);
        }

        // Quality 0 selects the pro water and 1 the simple one. Any other value keeps the previous
        // plane, which is re-enabled below.
        if (waterQuality == 0)
        {
            activeWater = water_pro;
        }
        else if (waterQuality == 1)
        {
            activeWater = water_simply;
        }

        activeWater.SetActive(true);

        float farClip = AutoCameraUpdater.getCameraFarClip();
        // Sizes the plane to 1.4 times the camera far clip, so a far clip of 1000 gives scale
        // 1400.
        activeWater.transform.localScale = Vector3.one * (farClip + farClip * 0.4f);
    }
}
