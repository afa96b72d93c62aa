/*
 * Maps on-screen arrow buttons onto two custom input axes. Each press handler writes -1 or 1 to
 * AxisXCode or AxisYCode through System_InputAction.UpdateCustomInput, and each release writes 0.
 * Enabling or disabling the component zeroes both axes, so no direction stays held across toggles.
 */
using UnityEngine;

public class ArrayController : MonoBehaviour
{

    public CustomInputCode AxisXCode;
    public CustomInputCode AxisYCode;

    public void Array_Up_Down()
    {
        System_InputAction.UpdateCustomInput(AxisYCode, 1.0f);
    }

    public void Array_Up_Up()
    {
        System_InputAction.UpdateCustomInput(AxisYCode, 0.0f);
    }

    public void Array_Bottom_Down()
    {
        System_InputAction.UpdateCustomInput(AxisYCode, -1.0f);
    }

    public void Array_Bottom_Up()
    {
        // Every release writes 0 whatever the opposite button is doing, so releasing Bottom while
        // Up is still held also zeroes the Y axis.
        System_InputAction.UpdateCustomInput(AxisYCode, 0.0f);
    }

    void OnDisable()
    {
        System_InputAction.UpdateCustomInput(AxisYCode, 0.0f);
        System_InputAction.UpdateCustomInput(AxisXCode, 0.0f);
    }

    void OnEnable()
    {

        System_InputAction.UpdateCustomInput(AxisYCode, 0.0f);
        System_InputAction.UpdateCustomInput(AxisXCode, 0.0f);
    }


    public void Array_Left_Down()
    {
        System_InputAction.UpdateCustomInput(AxisXCode, -1.0f);
    }

    public void Array_Left_Up()
    {
        System_InputAction.UpdateCustomInput(AxisXCode, 0.0f);
    }

    public void Array_Right_Down()
    {
        System_InputAction.UpdateCustomInput(AxisXCode, 1.0f);
    }

    public void Array_Right_Up()
    {
        System_InputAction.UpdateCustomInput(AxisXCode, 0.0f);
    }
}
