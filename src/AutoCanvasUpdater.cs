/*
 * Sets the sibling CanvasScaler's reference resolution from the GUI scale setting in Awake, in
 * OnEnable, and on each "gui_scale" change while registered with System_Settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoCanvasUpdater : MonoBehaviour, IListener_Settings
{
    [HideInInspector]
    public CanvasScaler canvas;

    void Awake()
    {
        canvas = GetComponent<CanvasScaler>();

        UpdateRefRes();
    }

    public void OnSettingsChanged(string name)
    {
        if (name == "gui_scale")
        {
            UpdateRefRes();
        }
    }

    void UpdateRefRes()
    {
        // Without the settings system, the reference resolution set on the scaler stays unchanged.
        if (System_Settings.singleton != null)
        {
            canvas.referenceResolution = System_Settings.singleton.GetGUIReferenceResolution();
        }
    }

    void OnEnable()
    {
        System_Settings.eventHandlers.AddHandler(this);

        UpdateRefRes();
    }

    void OnDisable()
    {
        System_Settings.eventHandlers.RemoveHandler(this);
    }
}
