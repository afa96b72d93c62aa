/*
 * Holds a saved muzzle position, rotation and right vector.
 */
using UnityEngine;

public class FixedMuzzlePosition : MonoBehaviour
{
	public Vector3 savedPosition;
	public Quaternion savedRotation;
	public Vector3 savedRight;
}
