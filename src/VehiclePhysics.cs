/*
 * Drives a wheeled vehicle, or a tank when the handling name is "Tank", through WheelColliders and
 * a Rigidbody. InitializePhysics adds the Rigidbody and applies the handling data; physics steps
 * rely on rb and handlingData being set by it. Each FixedUpdate picks a gear and drive power and
 * turns vertical input into throttle or brake by travel direction. It then computes a
 * speed-dependent steering angle and applies steer, motor, brake and lateral forces per wheel.
 * Update only moves and spins the visible wheel and chain meshes to match the colliders.
 */
using UnityEngine;

public class VehiclePhysics : MonoBehaviour
{
    public static float SlipLimit = 0.1f;
    /// <summary>
    /// Written to every wheel's wheelDampingRate in UpdateValues.
    /// </summary>
    public static float ConstWheelDampingRate = 0.25f;
    /// <summary>
    /// Speed in km/h at or below which FixedUpdate uses the full steering lock.
    /// </summary>
    public static float ConstMaxLowSpeed = 30f;

    public Vehicle vehicle;
    public Rigidbody rb;
    public Handling handlingData;

    Transform chain_left;
    Transform chain_right;

    public float brakeDrag = 1f;

    public float controlHorizontal;
    public float controlVertical;
    public float controlHandbrake;

    int lastGear;
    int currentGear;
    /// <summary>
    /// Motor torque per unit of throttle, recomputed each physics step by ProcessEngine from
    /// driveForce and the gear.
    /// </summary>
    float currentAccelPower;
    /// <summary>
    /// pedalThrottle keeps the sign of controlVertical, so reversing gives negative motor torque;
    /// pedalBrake is 0 or positive.
    /// </summary>
    float pedalThrottle;
    float pedalBrake;

    /// <summary>
    /// Absolute value of the average wheel torque estimate, set by OnStartUseBrake.
    /// </summary>
    public float FullBrakeTorque;
    /// <summary>
    /// Steering angle limit in degrees for this step. FixedUpdate sets it, and ProcessWheelSteer
    /// scales it by input.
    /// </summary>
    float steerAngle;

    public float frontWheelStiffDelta = 0.8f;
    public float frontTracDelta = 0.6f;

    public float xStifnessConst = 1f;
    public float yStifnessConst = 1f;

    /// <summary>
    /// Scales the sideways push at the rear wheels while the handbrake is held.
    /// </summary>
    public float handbrakePower = 500f;
    /// <summary>
    /// Fraction of the remaining gap the steer angle closes each physics step, so 0.1 moves a tenth
    /// of the way.
    /// </summary>
    public float lerpSpeed = 0.1f;

    /// <summary>
    /// Cached in UpdateValues; switches Update to the tank way of spinning wheels and chains.
    /// </summary>
    bool bIsTank;

    /// <summary>
    /// Adds the Rigidbody that the rest of this class drives, then applies the handling data to it
    /// and to every wheel.
    /// </summary>
    public void InitializePhysics(Vehicle veh, Handling handling)
    {
        vehicle = veh;
        rb = veh.gameObject.AddComponent<Rigidbody>();

        handlingData = handling;
        UpdateValues();
    }

    public void UpdateValues()
    {
        // Without handling data nothing is configured, and rb keeps its defaults.
        if (handlingData == null) return;

        // The chain transforms may be absent; Update checks both for null before using them.
        chain_left = transform.FindDeepChild("left_chain");
        chain_right = transform.FindDeepChild("right_chain");

        bIsTank = handlingData.handlingName == "Tank";

        // The stored drag is handlingData.drag minus 1, so a handling drag of 1 gives no linear
        // drag.
        rb.drag = handlingData.drag - 1f;
        rb.mass = handlingData.mass;
        rb.centerOfMass = handlingData.centreOfMass;
        // Multiplies the tensor currently on the Rigidbody, per axis, by inertiaTensorScale and
        // driveInertia. Repeated calls therefore compound the scaling.
        rb.inertiaTensor = new Vector3(
            rb.inertiaTensor.x * handlingData.inertiaTensorScale.x * handlingData.driveInertia,
            rb.inertiaTensor.y * handlingData.inertiaTensorScale.y * handlingData.driveInertia,
            rb.inertiaTensor.z * handlingData.inertiaTensorScale.z * handlingData.driveInertia
        );
        rb.angularDrag = handlingData.angularDrag;

        foreach (var wheel in vehicle.wheels)
        {
            wheel.collider.mass = handlingData.wheelMass;
            wheel.collider.wheelDampingRate = ConstWheelDampingRate;
            wheel.collider.suspensionDistance = handlingData.suspensionDistance;
            wheel.collider.forceAppPointDistance = 0f;
            // Raises the collider centre by wheelDistance in the collider's local space.
            wheel.collider.center = Vector3.up * handlingData.wheelDistance;

            MeshFilter meshFilter = wheel.renderWheel.GetComponent<MeshFilter>();
            // Half the mesh's unscaled height is its radius, multiplied below by the same height
            // scale given to the rendered wheel. For example, a mesh 0.8 tall at scale 1.25 gives
            // radius 0.5.
            float wheelSize= meshFilter.sharedMesh.bounds.size.y / 2f;

            Vector3 wheelScale = new Vector3(
                handlingData.wheelWidthScale,
                handlingData.wheelHeightScale,
                handlingData.wheelHeightScale
            );
            wheel.renderWheel.transform.localScale = wheelScale;
            wheel.collider.radius = wheelSize * handlingData.wheelHeightScale;

            JointSpring suspensionSpring = wheel.collider.suspensionSpring;

            // suspensionBias splits the target position between axles. With bias 0.3 and target
            // 0.5, front wheels get 0.5 * 0.7 = 0.35 and rear wheels 0.5 * 0.3 = 0.15.
            float bias = 0;
            if (wheel.IsFront)
            {
                bias = 1f - handlingData.suspensionBias;
            }
            else
            {
                bias = handlingData.suspensionBias;
            }
            suspensionSpring.targetPosition = handlingData.suspensionTargetPosition * bias;
            suspensionSpring.damper = handlingData.suspensionDamper;
            suspensionSpring.spring = handlingData.suspensionSpring;
            wheel.collider.suspensionSpring = suspensionSpring;

            // Every vehicle gets this fixed friction curve. The same struct, with identical
            // values, is then reused for forwardFriction.
            WheelFrictionCurve sidewaysFriction = wheel.collider.sidewaysFriction;
            sidewaysFriction.extremumSlip = 0.18f;
            sidewaysFriction.extremumValue = 1f;
            sidewaysFriction.asymptoteSlip = 49.99762f;
            sidewaysFriction.asymptoteValue = 0.1564344f;
            sidewaysFriction.stiffness = 1f;
            wheel.collider.sidewaysFriction = sidewaysFriction;

            sidewaysFriction.extremumSlip = 0.18f;
            sidewaysFriction.extremumValue = 1f;
            sidewaysFriction.asymptoteSlip = 49.99762f;
            sidewaysFriction.asymptoteValue = 0.1564344f;
            sidewaysFriction.stiffness = 1f;
            wheel.collider.forwardFriction = sidewaysFriction;
        }
    }

    bool ShouldSteer(VehicleWheel wheel)
    {
        return wheel.IsFront;
    }

    public float GetWheelTorque(WheelCollider wheel)
    {
        // An estimate from rpm divided by the fixed step, times radius and wheel mass; it is not
        // the collider's applied motor torque.
        return ((wheel.rpm / Time.fixedDeltaTime) * wheel.radius) * wheel.mass;
    }

    public void OnStartUseBrake()
    {
        // Averages the estimate over all wheels, then takes the absolute value. An empty wheel
        // list gives 0 / 0, which is NaN.
        FullBrakeTorque = 0f;
        foreach (var wheel in vehicle.wheels)
        {
            FullBrakeTorque += GetWheelTorque(wheel.collider);
        }
        FullBrakeTorque /= vehicle.wheels.Count;
        FullBrakeTorque = Mathf.Abs(FullBrakeTorque);
    }

    public float GetSpeedKmh()
    {
        // Velocity in m/s times 3.6 gives km/h, including vertical motion; GetHorizontalSpeedKmh
        // drops the y part first.
        return rb.velocity.magnitude * 3.6f;
    }

    public float GetHorizontalSpeedKmh()
    {
        Vector3 vel = rb.velocity;
        vel.y = 0f;
        return vel.magnitude * 3.6f;
    }

    /// <summary>
    /// 0 - Stop, 1 - Forward, -1 - Backward
    /// </summary>
    /// <returns></returns>
    public int GetMoveDirection()
    {
        // Projects velocity onto the facing direction; anything within 0.1 m/s either way counts
        // as stopped.
        var dot = Vector3.Dot(rb.velocity, rb.transform.forward);
        float ep = 0.1f;

        if (Mathf.Abs(dot) < ep)
        {
            return 0;
        }
        else
        {
            if (dot > 0)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }

    public void ProcessEngine()
    {
        float maxVelocityKmh = handlingData.maxVelocity;
        float maxVelocityMeterPerSecond = maxVelocityKmh / 3.6f;

        int gears = handlingData.gears;
        // Each gear covers an equal slice of top speed scaled by gearSwitchPoint. With maxVelocity
        // 200, 5 gears and switch point 0.8, each gear covers 32 km/h, so 70 km/h gives floor(70 /
        // 32) + 1 = gear 3.
        float gearSpeedKmh = maxVelocityKmh / gears * handlingData.gearSwitchPoint;
        float kmh = GetSpeedKmh();

        currentGear = (int)Mathf.Floor(kmh / gearSpeedKmh);
        currentGear++;
        if (currentGear > gears)
        {
            currentGear = gears;
        }

        lastGear = currentGear;
        // Drive power shrinks as the gear number rises, because it is divided by currentGear.
        currentAccelPower = handlingData.driveForce * 10 / (currentGear) * 10;

        // Hard speed cap: the velocity keeps its direction but is cut back to maxVelocity in m/s.
        if (rb.velocity.magnitude > maxVelocityMeterPerSecond)
        {
            rb.velocity = rb.velocity.normalized * maxVelocityMeterPerSecond;
        }
    }

    public void ProcessTranssmision()
    {
        float direction = GetMoveDirection();

        // Both pedals are reset each step, so released input leaves neither applied.
        pedalBrake = 0f;
        pedalThrottle = 0f;

        // Input toward the travel direction, or any input while stopped, becomes throttle. Input
        // against the travel direction becomes a positive brake amount. For example, full back
        // input while moving forward gives pedalBrake 1 and no throttle.
        if (controlVertical == 0f)
        {
            //no control
        }
        else if (controlVertical >0f)
        {
            //forward
            if (direction == 1f || direction == 0f)
            {
                pedalThrottle = controlVertical;
            }
            else
            {
                pedalBrake = controlVertical;
            }
        }
        if (controlVertical <0f)
        {
            //backward
            if (direction == -1f || direction == 0f)
            {
                pedalThrottle = controlVertical;
            }
            else
            {
                pedalBrake = -controlVertical;
            }
        }
    }

    public float GetRealSpeedKmh()
    {
        // Reported speed is 70% of the physical km/h value, so 100 reads as 70.
        return GetSpeedKmh() * 0.7f;
    }

    void ProcessWheelSteer(VehicleWheel wheel)
    {
        if (ShouldSteer(wheel))
        {
            float steerFactor = 1f;

            // The outer front wheel steers to 0.6 of the angle: the left front when turning right,
            // the right front when turning left.
            if (controlHorizontal > 0) //turning right
            {
                if (wheel.alignment == WheelAlignment.LeftFront)
                {
                    steerFactor = 0.6f;
                }
                else
                {
                    steerFactor = 1f;
                }
            }
            else if (wheel.alignment == WheelAlignment.RightFront)
            {
                steerFactor = 0.6f;
            }
            else
            {
                steerFactor = 1f;
            }
            // Eases toward the target each step. With steerAngle 30, full right input and
            // lerpSpeed 0.1, an inner wheel at 0 reaches 3 degrees after one step.
            wheel.collider.steerAngle = Mathf.Lerp(wheel.collider.steerAngle, steerAngle * controlHorizontal * steerFactor , lerpSpeed);
        }
    }

    void ProcessWheelMotor(VehicleWheel wheel)
    {
        float driveBias = 0f;

        if (wheel.IsFront)
        {
            // driveBias is the front share of drive: 0.5 splits torque evenly, and 1 sends all of
            // it to the front.
            driveBias = handlingData.driveBias;
        }
        else
        {
            driveBias = 1f - handlingData.driveBias;
        }

        // Motor torque is written only while neither brake nor handbrake is applied; otherwise the
        // collider keeps its previous value.
        if (pedalBrake > 0 || controlHandbrake > 0)
        {
        }
        else
        {
            wheel.collider.motorTorque = currentAccelPower * driveBias * pedalThrottle;
        }
    }

    void ProcessWheelBrake(VehicleWheel wheel)
    {
        // Cleared first, so a step with throttle and no braking releases the brake.
        wheel.collider.brakeTorque = 0f;
        if (pedalBrake > 0 || controlHandbrake > 0)
        {
            float brakeBias = 0f;

            if (wheel.IsFront)
            {
                brakeBias = handlingData.brakeBias;
            }
            else
            {
                brakeBias = 1f - handlingData.brakeBias;
            }

            // Service braking scales the pedal amount and axle share by brakeForce times 20000.
            // Rear wheels add 10000 per unit of handbrake, so full handbrake alone gives rear
            // torque 10000 and front torque 0.
            float brakeForce = pedalBrake * brakeBias * handlingData.brakeForce *  20000;

            //handbrake
            if (wheel.IsRear)
            {
                brakeForce += controlHandbrake * 10000;
            }

            wheel.collider.brakeTorque = brakeForce;

        } else if(pedalBrake ==0f && pedalThrottle ==0f)
        {
            // With no pedal input at all, a fixed 2000 brake torque slows a coasting vehicle.
            wheel.collider.brakeTorque = 2000f;
        }
    }

    void ProcessWheelTraction(VehicleWheel wheel)
    {
        float multi = handlingData.tractionMultiplier;

        float slip = handlingData.tractionLoss;

        if (wheel.IsRear)
        {
            Vector3 worldPos = wheel.renderWheel.transform.position;
            Vector3 pos = transform.position;
            // Uses the body's height with the rear wheel's horizontal position, so the sideways
            // push is level with the body and mainly turns it.
            worldPos.y = pos.y;

            if (controlHandbrake > 0)
            {
                float sign;
                // A yaw rate below 0.1 rad/s gives no handbrake push. Otherwise the push follows
                // the current yaw direction and scales with speed, unclamped. At 50 km/h with
                // handbrakePower 500 it is 5000 * 0.5 = 2500.
                if(Mathf.Abs(rb.angularVelocity.y) < 0.1f)
                {
                    sign = 0;
                }
                else
                {
                    sign = Mathf.Sign(rb.angularVelocity.y);
                }

                float kmh = GetSpeedKmh();
                float maxKmh = 100f;
                float factor = kmh / maxKmh;
                rb.AddForceAtPosition(transform.right * -(handbrakePower *10) * sign * factor * controlHandbrake, worldPos);
            }
            else if(handlingData.handlingName == "Tank")
            {
                // Below 10 km/h a tank turns in place by setting the transform's rotation
                // directly, 0.5 degrees per rear wheel per physics step at full input. It also
                // advances traveled so the wheels and chains spin.
                if(GetSpeedKmh() < 10)
                {
                    if (Mathf.Abs(controlHorizontal) > 0.01f)
                    {
                        Vector3 oldEuler = rb.transform.eulerAngles;
                        lowSpeedTankRot.x = oldEuler.x;
                        lowSpeedTankRot.y = oldEuler.y + controlHorizontal *0.5f;
                        lowSpeedTankRot.z = oldEuler.z;
                        rb.transform.eulerAngles = lowSpeedTankRot;

                        traveled += controlHorizontal * Time.deltaTime * 45f;
                    }
                   
                }
                else
                {
                    // Pushes the rear sideways with steerForce * 10, opposite the input side,
                    // which swings the nose toward the input.
                    rb.AddForceAtPosition(transform.right * -(handlingData.steerForce * 10) * controlHorizontal, worldPos);
                }
            }
            else
            {
                rb.AddForceAtPosition(transform.right * -(handlingData.steerForce * 10) * controlHorizontal, worldPos );
            }
        }
    }

    void FixedUpdate()
    {
        ProcessEngine();
        ProcessTranssmision();

        // Downforce grows linearly with speed in m/s along the body's down direction.
        rb.AddForce(-transform.up * handlingData.downForce * rb.velocity.magnitude);

        // The low-speed angle is up to 90, capped by steeringLock; the high-speed angle is 10
        // degrees.
        float highSpeedSteerAngle = 10;
        float lowSpeedSteerAngle = 90;
        lowSpeedSteerAngle = Mathf.Min(lowSpeedSteerAngle, handlingData.steeringLock);

        const float maxVelocityDiv = 200;

        float kmh = GetSpeedKmh();
        // speedBlend reaches 1 at 200 / 1.5 ≈ 133 km/h. At about 67 km/h it is 0.5, giving an
        // angle midway between the low-speed angle and 10.
        float speedBlend = kmh / maxVelocityDiv;
        speedBlend *= 1.5f;
        speedBlend = Mathf.Clamp(speedBlend, 0, 1f);
        steerAngle = Mathf.LerpAngle(lowSpeedSteerAngle, highSpeedSteerAngle, speedBlend);

        // At 30 km/h or less, or with the handbrake held, the blend is discarded and the full
        // steeringLock is used.
        if(kmh <= ConstMaxLowSpeed || controlHandbrake> 0)
        {
            steerAngle = handlingData.steeringLock;
        }

        // The four per-wheel steps all read the pedal values, gear power and steerAngle computed
        // above in this step.
        foreach (var wheel in vehicle.wheels)
        {
            ProcessWheelSteer(wheel);
            ProcessWheelMotor(wheel);
            ProcessWheelBrake(wheel);
            ProcessWheelTraction(wheel); //traction + drift assist shit
        }
    }
    /// <summary>
    /// Accumulated spin used as the X angle in Quaternion.Euler for tank wheels and chains. It
    /// grows from the first wheel's rpm in Update and from turning input at low speed.
    /// </summary>
    float traveled;

    /// <summary>
    /// Scratch vector reused to build the tank's new orientation.
    /// </summary>
    Vector3 lowSpeedTankRot = Vector3.zero;

    void Update()
    {
        //rotate wheels
        if (vehicle.wheels.Count != 0)
        {
            // Only the first wheel's rpm drives the shared tank spin.
            traveled += vehicle.wheels[0].collider.rpm * Time.deltaTime ;
        }

        Quaternion rot = Quaternion.identity;

        foreach (var wheel in vehicle.wheels)
        {
            if (wheel.renderWheel != null)
            {
                // Rear wheels keep their last pose while the handbrake is held, so they look
                // locked.
                if(wheel.IsRear && controlHandbrake >0)
                {
                    //do nothing bacause handbrake
                }
                else if(bIsTank)
                {
                    wheel.collider.GetWorldPose(out Vector3 pos, out Quaternion quat);
                    // Tank wheels take their position from the collider but their local rotation
                    // only from traveled, ignoring steering.
                    rot = Quaternion.Euler(traveled, 0,0);
                    wheel.renderWheel.transform.position = pos;
                    wheel.renderWheel.transform.localRotation = rot;
                }
                else
                {
                    Vector3 pos = Vector3.zero;
                    wheel.collider.GetWorldPose(out pos, out Quaternion quat);
                    wheel.renderWheel.transform.position = pos;
                    if (wheel.IsLeftHand)
                    {
                        // Left-hand wheel meshes get an extra 180-degree turn about Y.
                        quat *= Quaternion.Euler(0f, 180, 0);
                    }
                    wheel.renderWheel.transform.rotation = quat;
                }

            }

            // Childless chain links take rot, which stays identity until a wheel takes the tank
            // branch and then keeps that value. This runs once per wheel inside the loop.
            if(chain_left != null)
            {
                for (int i = 0; i < chain_left.childCount; i++)
                {
                    Transform t = chain_left.GetChild(i);
                    if (t.childCount != 0)
                        continue;

                    t.localRotation = rot;
                }
            }

            if (chain_right != null)
            {
                for (int i = 0; i < chain_right.childCount; i++)
                {
                    Transform t = chain_right.GetChild(i);
                    if (t.childCount != 0)
                        continue;

                    t.localRotation = rot;
                }
            }
        }
        
    }
}
