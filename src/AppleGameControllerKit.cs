using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Reads Apple game controller input through native calls and passes it to System_InputAction; it
/// does nothing on platforms other than iOS and tvOS.
/// </summary>
public class AppleGameControllerKit : ISystem
{
    /// <summary>
    /// Function for getting the total number of currently connected, supported game controllers.
    /// </summary>
    /// <returns>The number of connected game controllers.</returns>
    [DllImport("__Internal", EntryPoint = "_GetNumberConnectedGameControllers")]
    private static extern int _GetNumberConnectedGameControllers();

    /// <summary>
    /// Native method that queries all input values via an array and returns the provided float array with the retrieved data from C++ Code.
    /// </summary>
    /// <param name="inputs">The input values array that should be referenced locally.</param>
    /// <returns>A float value that can be ignored, this method is used to allow passing of an array as pointer into native space.</returns>
    [DllImport("__Internal", EntryPoint = "_UpdateInputValues")]
    private static extern float _UpdateInputValues(float[] inputs);

    /// <summary>
    /// Native method for setting the player index light on the connected game controller.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_SetPlayerIndexLED")]
    private static extern void _SetPlayerIndexLED(int index);

    /// <summary>
    /// Method for querying a controller value. 
    /// </summary>
    /// <param name="code">An integer representing a unique input code on the current connected game controller.</param>
    /// <returns>The native returned float value of the queried controller input for the current frame.</returns>
    [DllImport("__Internal", EntryPoint = "_GetInputValue")]
    private static extern float _GetInputValue(int code);

    /// <summary>
    /// A list of all inputs that are forwarded to our <see cref="InputAction"/> system.
    /// </summary>
    private static float[] inputValues = new float[System.Enum.GetValues(typeof(CustomInputCode)).Length];

    public enum GameControllerInput
    {
        leftTrigger = 0,
        rightTrigger = 1,
        leftShoulder = 2,
        rightShoulder = 3,

        buttonA = 4,
        buttonB = 5,
        buttonX = 6,
        buttonY = 7,

        dpadAxisX = 8,
        dpadAxisY = 9,

        leftThumbstickAxisX = 10,
        leftThumbstickAxisY = 11,
        rightThumbstickAxisX = 12,
        rightThumbstickAxisY = 13,
    }

    public override void OnUpdate()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS)
        {
            // The native side fills the managed array in place; the returned float is ignored.
            _UpdateInputValues(inputValues);

            // The native array layout must follow the GameControllerInput indices 0 to 13.
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_leftTrigger, inputValues[0]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_rightTrigger, inputValues[1]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_leftShoulder, inputValues[2]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_rightShoulder, inputValues[3]);

            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_buttonA, inputValues[4]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_buttonB, inputValues[5]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_buttonX, inputValues[6]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_buttonY, inputValues[7]);

            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_dpadAxisX, inputValues[8]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_dpadAxisY, inputValues[9]);

            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_leftThumbstickAxisX, inputValues[10]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_leftThumbstickAxisY, inputValues[11]);

            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_rightThumbstickAxisX, inputValues[12]);
            System_InputAction.UpdateCustomInput(CustomInputCode.MFi_rightThumbstickAxisY, inputValues[13]);
        }
    }

    /// <summary>
    /// Get the count of all game controllers that are currently connected.
    /// </summary>
    /// <returns>An integer value representing all connected game controllers, 0 on unsupported platforms.</returns>
    public static int GetConnectedGameControllerCount()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS)
        {
            return _GetNumberConnectedGameControllers();
        }

        return 0;
    }

    public static void SetPlayerIndexLED(int index)
    {
        //Player 1 is passed as 1, the native side counts from 0.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.tvOS)
        {
            // Example: player 1 gives native index 0.
            _SetPlayerIndexLED(index - 1);
        }
    }
}
