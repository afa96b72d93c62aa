/*
 * Links one action to a concrete input, which is a Unity KeyCode, a Unity axis or a
 * CustomInputCode. IsInputOk checks that a name parses for its type. SetInput calls it first, then
 * stores the name and type and keeps the parsed enum value as an int in fastInputCode. Axis names
 * are accepted unchecked and leave fastInputCode unchanged.
 */
using System;
using UnityEngine;

public class InputBind
{
    public string bindName = null;
    public string defaultInputName;
    public InputType defaultInputType;

    //State
    private string inputName;
    public int fastInputCode;
    private InputType inputType;
    public float value = 0;
    public float multipler = 1;

    public static bool IsInputOk(InputType newInputType, string newInputName)
    {
        if (newInputType == InputType.UnityKey)
        {
            try
            {
                // Enum.Parse throws for any name that is not a member of the enum, and that is
                // what marks the input as bad; the parsed value itself is discarded.
                int fastInputCode = (int)((KeyCode)Enum.Parse(typeof(KeyCode), newInputName));
            }
            catch (Exception)
            {
                Core.DebugLog("IsInputOk: Incorrect for: " + newInputName);
                return false;
            }
        }
        else if (newInputType == InputType.UnityAxis)
        {
            //We dont check this
        }
        else
        {
            // Every type other than UnityKey and UnityAxis is checked against CustomInputCode.
            try
            {
                int fastInputCode = (int)((CustomInputCode)Enum.Parse(typeof(CustomInputCode), newInputName));
            }
            catch (Exception)
            {
                Core.DebugLog("IsInputOk: Incorrect for: " + newInputName);
                return false;
            }
        }

        return true;
    }

    public void SetInput(InputType newInputType, string newInputName, bool save = false)
    {
        // A rejected name changes nothing, so the previous name, type and code stay in effect.
        if (!IsInputOk(newInputType, newInputName))
        {
            Core.DebugLog("SetInput: Incorrect1 for: " + newInputName);
            return;
        }

        this.inputName = newInputName;
        this.inputType = newInputType;

        if (inputType == InputType.UnityKey)
        {
            // This parse does not throw, because IsInputOk has just parsed the same name as a
            // KeyCode.
            fastInputCode = (int)((KeyCode)Enum.Parse(typeof(KeyCode), inputName));
        }
        else if (inputType == InputType.UnityAxis)
        {
            //We dont use this
        }
        else
        {
            try
            {
                fastInputCode = (int)((CustomInputCode)Enum.Parse(typeof(CustomInputCode), inputName));
            }
            catch (Exception)
            {
                Core.DebugLog("SetInput: Incorrect2 for: " + newInputName);
            }
        }
    }

    public string GetInputName()
    {
        return inputName;
    }

    public InputType GetInputType()
    {
        return inputType;
    }
}
