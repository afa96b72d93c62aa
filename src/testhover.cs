/*
 * Keeps a rigidbody floating by casting a ray down from each of the four bottom corners of its box
 * collider every physics step and pushing that corner up harder the nearer the hit. Each corner
 * that hits also damps the whole body's linear and angular velocity; corners with no hit within
 * hoverHeight get nothing.
 */
using UnityEngine;

public class testhover : MonoBehaviour
{
    float m_suspensionCompressionPrev;
    float m_suspensionCompression;

    public bool m_isGrounded;

    public float hoverHeight = 3.5f;
    public float hoverForce = 65f;
    public float spring = 35000f;
    public float damper = 4500f;


    public float m_wheelRadius = 0.5f;
    public float m_suspensionDistance = 1f;

    public float stability = 0.3f;

    public float speed = 2f;
    public float linearDamping = 1f;
    public float angularDamping = 1f;


    // Use this for initialization
    void Start()
    {

    }

    private void ApplyWaterForce(Vector3 pos)
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();

        Ray ray = new Ray(pos, -transform.up);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, hoverHeight))
        {
            // Force scales from 0 at the ray's full length to full hoverForce at contact, e.g.
            // hoverHeight 3.5 with a hit at 1.75 gives 0.5, an upward acceleration of 32.5.
            float proportionalHeight = (hoverHeight - hit.distance) / hoverHeight;
            Vector3 appliedHoverForce = Vector3.up * proportionalHeight * hoverForce;
            // Acceleration mode ignores mass, and applying the force at the corner adds torque, so
            // lower corners are pushed harder and the body levels out.
            rigidbody.AddForceAtPosition(appliedHoverForce, pos, ForceMode.Acceleration);

            Debug.DrawRay(pos, Vector3.down * hoverHeight, Color.green);

            // Each call removes a share of velocity, e.g. damping 1 with a 0.02 step takes 2%, so
            // four grounded corners take about 8% per step.
            rigidbody.AddForce(-rigidbody.velocity * linearDamping * Time.fixedDeltaTime, ForceMode.VelocityChange);
            rigidbody.AddTorque(-rigidbody.angularVelocity * angularDamping * Time.fixedDeltaTime, ForceMode.VelocityChange);
        }
        else
        {
            Debug.DrawRay(pos, Vector3.down * hoverHeight, Color.red);            
        }
    }

    void Awake()
    {
        m_suspensionCompressionPrev = 0f;
        m_suspensionCompression = 0f;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        BoxCollider boxCollider = GetComponent<BoxCollider>();

        Vector3 collCenter = boxCollider.center;
        // Corners lie on the bottom face of the box in local space; TransformPoint then applies
        // the body's position, rotation and scale.
        collCenter.y -= boxCollider.size.y / 2;
        Vector3 frontRight = collCenter;
        frontRight.x += boxCollider.size.x / 2;
        frontRight.z += boxCollider.size.z / 2;

        Vector3 backRight = collCenter;
        backRight.x -= boxCollider.size.x / 2;
        backRight.z -= boxCollider.size.z / 2;

        Vector3 backLeft = collCenter;
        backLeft.x -= boxCollider.size.x / 2;
        backLeft.z += boxCollider.size.z / 2;

        Vector3 frontLeft = collCenter;
        frontLeft.x += boxCollider.size.x / 2;
        frontLeft.z -= boxCollider.size.z / 2;

        frontRight = rigidbody.transform.TransformPoint(frontRight);
        backRight = rigidbody.transform.TransformPoint(backRight);
        backLeft = rigidbody.transform.TransformPoint(backLeft);
        frontLeft = rigidbody.transform.TransformPoint(frontLeft);

        ApplyWaterForce(frontRight);
        ApplyWaterForce(backRight);
        ApplyWaterForce(backLeft);
        ApplyWaterForce(frontLeft);
    }
}
