/*
 * Keeps the attached camera's far clip plane and the scene's linear fog in step with the draw
 * distance setting. Awake and OnEnable apply it directly, and while enabled the component is
 * registered in System_Settings.eventHandlers, so a "draw_dist" change applies it again.
 * getCameraFarClip turns the stored fraction into a distance, and UpdateCamera applies it, copies
 * it into zFarReadOnly and derives the fog range and colour from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoCameraUpdater : MonoBehaviour, IListener_Settings
{
    [HideInInspector]
    public Camera cam;

    /// <summary>
    /// Distance reached at a draw fraction of 1; getCameraFarClip halves it for each matching
    /// special case.
    /// </summary>
    static float maxZFar = 1024.0f;
    static float minZFar = 16.0f;

    void Awake()
    {
        cam = GetComponent<Camera>();
        UpdateCamera();
    }

    public void OnSettingsChanged(string name)
    {
        if (name == "draw_dist")
        {
            UpdateCamera();
        }
    }

    /// <summary>
    /// Last far clip applied by any instance; it stays 0 until UpdateCamera has run with a camera.
    /// </summary>
    public static float zFarReadOnly = 0.0f;
    public static float getCameraFarClip()
    {
        float zFarMax = maxZFar;
        // Without the settings system there is no stored fraction, so a fixed 500 is returned.
        if (System_Settings.singleton == null)
        {
            return 500.0f;
        }

        // Each halving is independent, so both together give a maximum of 256.
        if (Application.loadedLevelName == "Play" && Scene_Play.prefs_singleplayer_gamemode_id == AIGameMode.TankAttack)
        {
            zFarMax *= 0.5f;
        }
        if (Scene_Play.requestedMapName == "WorldTest")
        {
            zFarMax *= 0.5f;
        }
        // Linear from minZFar up to the maximum. Example: fraction 0.3 with maximum 1024 gives 16
        // + 1008 * 0.3 = 318.4, or 16 + 496 * 0.3 = 164.8 after one halving.
        return minZFar + (zFarMax - minZFar) * (System_Settings.singleton.GetDrawDistance());
    }
    void UpdateCamera()
    {
        // Without a camera nothing is applied; the lookup is retried so that a later call can
        // apply the settings.
        if (cam == null)
        {
            cam = GetComponent<Camera>();
            return;
        }

        float zFarNew = getCameraFarClip();

        cam.farClipPlane = zFarNew;
        zFarReadOnly = zFarNew;

        // update fog
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.Linear;
        // Fog runs from 30% to 99% of the clip distance, so geometry fades out before it is cut
        // off. At 318.4 that is 95.52 to about 315.2.
        RenderSettings.fogStartDistance = cam.farClipPlane * 0.3f;
        RenderSettings.fogEndDistance = cam.farClipPlane * 0.99f;

        // Without a skybox that has a "_BottomColor" property, the fog colour keeps its previous
        // value.
        if (RenderSettings.skybox != null)
        {
            if (RenderSettings.skybox.HasProperty("_BottomColor"))
            {
                RenderSettings.fogColor = RenderSettings.skybox.GetColor("_BottomColor");
            }
        }
    }

    /// <summary>
    /// Registers for change events and reapplies, because settings may have changed while the
    /// component was disabled.
    /// </summary>
    void OnEnable()
    {
        System_Settings.eventHandlers.AddHandler(this);

        UpdateCamera();
    }

    /// <summary>
    /// Unregisters so a disabled or destroyed component is not called on later changes.
    /// </summary>
    void OnDisable()
    {
        System_Settings.eventHandlers.RemoveHandler(this);
    }
}
