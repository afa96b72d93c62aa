/*
 * Holds one vehicle model's tuning as inspector fields, with no behaviour of its own, so every
 * value here only takes effect through the code that reads it.
 */
using UnityEngine;

/// <summary>
/// Tuning data of one vehicle model, read by VehicleManager (by name) and VehiclePhysics.
/// </summary>
public class Handling : MonoBehaviour
{
    /// <summary>
    /// Every component left at this empty default has the same name, so unnamed models can't be
    /// told apart by name.
    /// </summary>
    public string handlingName = "";
    public AudioClip engineSound;

    public float mass = 1500f;
    public float drag = 1f;
    public float angularDrag = 0.05f;
    public Vector3 centreOfMass = Vector3.zero;
    public Vector3 inertiaTensorScale = Vector3.one;
    public float driveInertia = 1f;

    public int gears = 5;
    public float maxVelocity = 160f;
    public float gearSwitchPoint = 0.8f;
    public float driveForce = 10f;
    public float driveBias = 0.5f;
    public float brakeForce = 1f;
    public float brakeBias = 0.5f;
    public float steeringLock = 35f;
    public float steerForce = 10f;
    public float downForce = 1f;
    public float tractionMultiplier = 1f;
    public float tractionLoss = 1f;

    public float suspensionDistance = 0.2f;
    public float suspensionSpring = 35000f;
    public float suspensionDamper = 4500f;
    public float suspensionTargetPosition = 0.5f;
    public float suspensionBias = 0.5f;

    public float wheelMass = 20f;
    public float wheelDistance = 0f;
    public float wheelWidthScale = 1f;
    public float wheelHeightScale = 1f;
}
