/*
 * Shows debug lines collected through AddDbgTxt, redrawing the text in LateUpdate at most every
 * 0.05 seconds and then clearing the buffer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_DbgTxt : MonoBehaviour
{
    public Text txt_dbg;
    List<string> lines = new List<string>();
    float timeSinceLastDbgTxt = 0;


    void Awake()
    {
        System_DbgTxt.singleton.ui_dbgTxt = this;
    }


    public void AddDbgTxt(string txt)
    {
        // timeSinceLastDbgTxt holds the time of the last redraw, so text arriving within 0.05 s
        // after it is dropped, not queued.
        if (Time.time - timeSinceLastDbgTxt < 0.05f)
            return;

        lines.Add(txt);
    }


    void LateUpdate()
    {
        if (Time.time - timeSinceLastDbgTxt < 0.05f)
            return;

        txt_dbg.text = string.Empty;
        foreach (string line in lines)
        {
            txt_dbg.text += line + "\n";
        }

        lines.Clear();

        timeSinceLastDbgTxt = Time.time;
    }
}
