/*
 * Lets a hinged part come loose: its collider is switched off at start, its HingeJoint becomes
 * breakable at force 1500 one second later, and breaking unparents it while keeping its world
 * position.
 */
using UnityEngine;

public class VehicleBreakableJoint : MonoBehaviour
{
	private Transform originalParent;
	private void Start()
	{
		// Allow the joint to break after a short delay
		base.Invoke("EnableBreaking", 1f);
		Collider ownCollider = base.GetComponent<Collider>();
		ownCollider.enabled = false;
	}
	public void EnableBreaking()
	{
		HingeJoint hinge = base.GetComponent<HingeJoint>();
		hinge.breakForce = 1500;
	}
	private void Update()
	{
	}
	private void OnJointBreak(float breakForce)
	{
        Core.DebugLog("OnJointBreak: Force " + breakForce + " on obj " + base.gameObject.name + "!");
        originalParent = base.transform.parent;
        base.transform.SetParent(null, true);
	}
}
