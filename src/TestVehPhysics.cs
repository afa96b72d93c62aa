/*
 * Drives a test vehicle from the W and S keys and times its acceleration. Update turns input into
 * controlVertical, which FixedUpdate applies as the same motor torque on every listed wheel while
 * capping body speed; Update also logs, once, the time from first movement to 100 km/h.
 */
using UnityEngine;

public class TestVehPhysics : MonoBehaviour
{

    private Rigidbody rb;
    public WheelCollider[] wheels;
    private float controlVertical;
    private float controlHorizontal;

    private float time_1to100start = 0;
    private float time_1to100finish = 0;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        float maxSpeed_kmh = 200;

        // 200 km/h divided by 3.6 is about 55.6 m/s, the unit of Rigidbody velocity.
        float maxSpeed = maxSpeed_kmh / 3.6f;

        float speed = rb.velocity.magnitude;
        if (speed > maxSpeed)
        {
            rb.velocity = rb.velocity.normalized * maxSpeed;
        }
        for (int i = 0; i < wheels.Length; i++)
        {
            WheelCollider wh = wheels[i];
            wh.motorTorque = 160000 * controlVertical;
        }
    }

    public float GetSpeedKmh()
    {
        return rb.velocity.magnitude * 3.6f;
    }


    // Update is called once per frame
    void Update()
    {
        float accel = Input.GetKey(KeyCode.W) ? 1 : 0;
        float rev = Input.GetKey(KeyCode.S) ? 1 : 0;
        float leftSteering = Input.GetKey(KeyCode.A) ? 1 : 0;
        float rightSteering = Input.GetKey(KeyCode.D) ? 1 : 0;

        float steering = -leftSteering + rightSteering;

        // W alone gives 1, S alone -1, and both or neither give 0.
        controlVertical = -rev + accel;
        controlHorizontal = steering;

        float speedKmh = GetSpeedKmh();

        if (speedKmh > 0.5f)
        {
            // Zero means not yet started; the first second of play is skipped.
            if (time_1to100start == 0 && Time.time > 1)
            {
                time_1to100start = Time.time;
            }
        }
        if (speedKmh >= 100f)
        {
            if (time_1to100finish == 0)
            {
                time_1to100finish = Time.time;
                Debug.Log("1 to 100 kmh: " + (time_1to100finish - time_1to100start));
            }
        }
    }
}
