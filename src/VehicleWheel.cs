using UnityEngine;

/// <summary>
/// One wheel of a vehicle: its collider, its visible mesh and where it sits.
/// </summary>
public class VehicleWheel
{
    public WheelCollider collider;
    public GameObject renderWheel;
    public WheelAlignment alignment;

    public bool IsFront
    {
        get { return (alignment & WheelAlignment.Front) != 0; }
    }

    public bool IsRear
    {
        get { return (alignment & WheelAlignment.Rear) != 0; }
    }

    public bool IsLeftHand
    {
        get { return (alignment & WheelAlignment.Left) != 0; }
    }
}
