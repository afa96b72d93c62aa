using UnityEngine;

//	This is an example script meant to demonstrate some effects without a flying camera. 
public class CFX_Demo_RotateCamera : MonoBehaviour
{
	/// <summary>
	/// Static, so one flag pauses every rotating camera at once.
	/// </summary>
	public static bool rotating = true;
	
	public Transform rotationCenter;
	public float speed = 30;
	
	private void Update()
	{
		if (rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
