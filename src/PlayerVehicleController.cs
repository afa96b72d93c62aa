using UnityEngine;

/// <summary>
/// Turns the local player's move input into the vehicle's steering and throttle while the player
/// sits in it; on leaving, the controls go back to zero.
/// </summary>
public class PlayerVehicleController : MonoBehaviour
{
    Vehicle veh;
    VehiclePhysics phy;
    bool driving;

    void Start()
    {
        veh = GetComponent<Vehicle>();
        phy = GetComponent<VehiclePhysics>();
    }

    void Update()
    {
        if (veh.isLocalPlayerInside())
        {
            phy.controlHorizontal = System_InputController.actionMoveX.value;
            phy.controlVertical = System_InputController.actionMoveY.value;
            driving = true;
        }
        else if (driving)
        {
            phy.controlHorizontal = 0f;
            phy.controlVertical = 0f;
            driving = false;
        }
    }
}
