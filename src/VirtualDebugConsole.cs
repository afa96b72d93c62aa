/*
 * Loads an additive debug-console scene as a game system. Inside that scene, it mirrors Unity log
 * messages into two on-screen lists. Errors are added to the second window's list without opening
 * it, and warnings are dropped. Other messages open the first window, are listed with their stack
 * trace, and have the accumulated text rewritten to log.txt in the persistent data path. Awake
 * hides both windows and registers the log callback, and OnDestroy clears it.
 */
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;

public class System_VirtualDebugConsole : ISystem
{
    public static SystemGroup __group = SystemGroup.Game;

    public System_VirtualDebugConsole ui_pauseMenu = null;

    public override void Load()
    {
        base.Load();
        Core.LoadScene("Additive_VirtualDebugConsole", LoadSceneMode.Additive);
    }

    public override void Unload()
    {
        base.Unload();
        Core.UnloadScene("Additive_VirtualDebugConsole");
    }
}

public class VirtualDebugConsole : MonoBehaviour
{
    public GameObject window;
    public Transform content;
    /// <summary>
    /// Both prefabs must be GameObjects with a VirtualDebugConsoleItem component. Copies are
    /// activated after instantiation, so the prefab itself may be inactive.
    /// </summary>
    public Object prefab_virtualDebug;
    public GameObject window2;
    public Transform content2;
    public Object prefab_virtualDebug2;

    bool showing = false;
    bool showing2 = false;

    string logFileText = string.Empty;

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Error)
        {
            var go = Instantiate(prefab_virtualDebug2) as GameObject;
            VirtualDebugConsoleItem item = go.GetComponent<VirtualDebugConsoleItem>();
            go.SetActive(true);
            item.txt.text = logString;
            item.gameObject.transform.SetParent(content2);
            // Resets scale after reparenting so the new row keeps unit scale under the content
            // transform.
            item.transform.localScale = Vector3.one;
        }
        else
        {
            if (type == LogType.Warning)
            {

            }
            else
            {
                Show();

                // The whole accumulated text is written again on each message, so each write grows
                // with the number of messages logged.
                string logFilePath = $"{Application.persistentDataPath}/{"log.txt"}";

                logFileText += "Type:" + type + "\n";
                logFileText += "Stack=" + stackTrace + "\n";
                logFileText += "logString=" + logString + "\n\n";

                // Because logFileText starts empty per instance, the file only holds messages since
                // this console woke.
                System.IO.File.WriteAllText(logFilePath, logFileText);

                var go = Instantiate(prefab_virtualDebug) as GameObject;
                VirtualDebugConsoleItem item = go.GetComponent<VirtualDebugConsoleItem>();
                go.SetActive(true);
                item.txt.text = type + ": " + logString + "\nStack=" + stackTrace;
                item.gameObject.transform.SetParent(content);
                item.transform.localScale = Vector3.one;
            }
        }
    }

    public void togleshow()
    {
        // The public toggles flip each window; SetShown keeps the flag and the window's active
        // state in step.
        SetShown(!showing);
    }

    public void togleshow2()
    {
        SetShown2(!showing2);
    }

    void SetShown(bool state)
    {
        showing = state;
        window.gameObject.SetActive(state);
    }

    void SetShown2(bool state)
    {
        showing2 = state;
        window2.gameObject.SetActive(state);
    }

    void Show()
    {
        showing = true;
        window.gameObject.SetActive(true);
    }

    void Show2()
    {
        showing2 = true;
        window2.gameObject.SetActive(true);
    }

    void Hide()
    {
        window.gameObject.SetActive(false);
        showing = false;
    }

    void Hide2()
    {
        window2.gameObject.SetActive(false);
        showing2 = false;
    }

    void Awake()
    {
        Hide();
        Hide2();
        // Registration replaces any previous log callback; OnDestroy passes null to remove it.
        Application.RegisterLogCallback(HandleLog);
    }

    void OnDestroy()
    {
        Application.RegisterLogCallback(null);
    }

    // Use this for initialization
    void Start()
    {
    }
}

public class VirtualDebugConsoleItem : MonoBehaviour
{
    public Text txt;
}
