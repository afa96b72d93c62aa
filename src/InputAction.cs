/*
 * Holds one named action with its current value, a press count and the binds that feed it; binds
 * are found or removed by name, and turning the action on or off also clears its value and count.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputAction
{
    public string name = null;
    public float value = 0;
    public int downCount = 0;
    public List<InputBind> binds;
    private bool active;

    public void Reset()
    {
        this.downCount = 0;
        value = 0;
    }

    public void SetActive(bool state)
    {
        this.active = state;
        this.Reset(); //Reset fix for move key bouncing on app-restore
    }

    public bool GetActive()
    {
        return this.active;
    }

    public InputBind GetBind(string bindName)
    {
        // Linear search that returns the first bind with a matching name, or null when none
        // matches, so callers must check for null.
        for (int i = 0; i < binds.Count; i++)
        {
            InputBind foundBind = binds[i];
            if (foundBind.bindName == bindName)
            {
                return foundBind;
            }
        }
        return null; //not found
    }

    public void RemoveBind(string bindName)
    {
        for (int i = 0; i < binds.Count; i++)
        {
            InputBind foundBind = binds[i];
            if (foundBind.bindName == bindName)
            {
                // Only the first match is removed, and returning at once keeps the loop from going
                // on over a list that has just changed.
                binds.Remove(foundBind);
                return;
            }
        }
    }
}
