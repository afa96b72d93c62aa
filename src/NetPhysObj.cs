/*
 * Mirrors a physics object over the network. While another peer syncs it, the Rigidbody is
 * kinematic and the transform eases toward the target pose set through setTargetPos and
 * setTargetEU. While this side syncs it, physics runs normally. On destroy it reports itself to
 * NetGame.Singleton.
 */
using UnityEngine;

public class NetPhysObj : MonoBehaviour
{
	public int netPhysID = 0;

	public bool bSyncedByMe = false;

	public bool bPrevSyncedByMe = false;

	public Quaternion tgQuat;

	public Vector3 tgPos;

	public Vector3 velocity;

	public Vector3 angularVelocity;

	public Rigidbody rb;
	GameObject debugText;
	TextMesh debug_tm;

	void setupDebugText()
	{
	}

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
	}

	internal void setTargetPos(float x, float y, float z)
	{
		tgPos.x = x;
		tgPos.y = y;
		tgPos.z = z;
	}

	internal void setTargetEU(float pitch, float yaw, float roll)
	{
		tgQuat = Quaternion.Euler(pitch, yaw, roll);
	}

	void Update()
	{
		if (rb != null)
		{
			// Kinematic while remote, so local physics does not fight the interpolated pose.
			rb.isKinematic = !bSyncedByMe;
		}

		if (! bSyncedByMe)
		{
			// Closes 10% of the remaining gap each frame, so the speed of convergence depends on
			// the frame rate.
			transform.position = Vector3.Lerp(transform.position, tgPos, 0.1f);

			transform.rotation = Quaternion.Slerp(transform.rotation, tgQuat, 0.1f);
		}
    }

	// Use this for initialization
    void Start()
    {
		setupDebugText();
    }

    void OnDestroy()
    {
        if (NetGame.Singleton != null)
        {
            NetGame.Singleton.onNetPhysDestroyed(this);

        }
    }
}
