using UnityEngine;

/// <summary>
/// A vehicle driven by a remote player: follows the pose received from the server.
/// </summary>
public class NetVehicle : MonoBehaviour
{
    public Vehicle veh;
    public Vector3 tgPos;
    public Quaternion tgRot = Quaternion.identity;
    // NetPlayer sets this to 0 every frame while its character sits in the vehicle.
    public float timeSinceHasNoDriver;

    void Update()
    {
        timeSinceHasNoDriver += Time.deltaTime;

        Rigidbody rb = GetComponent<Rigidbody>();
        bool remoteDriven = timeSinceHasNoDriver < 2.0f;
        if (rb != null)
            rb.isKinematic = remoteDriven;

        if (remoteDriven)
        {
            transform.position = Vector3.Lerp(transform.position, tgPos, 0.1f);
            transform.rotation = Quaternion.Slerp(transform.rotation, tgRot, 0.1f);
        }
    }
}
