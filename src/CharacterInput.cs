using UnityEngine;

//===========
public class CharacterInput : MonoBehaviour
{
	//input variables
	public float forwardMove = 0;
	public float sideMove = 0;
	
	public bool bAimScope = false;
	public bool bAttack = false;
	public bool bAim = false;
	
	public float yaw = 0;
	public float pitch = 0;
	
	public bool bSprint = false;

	public float camYaw = 0;

	//======
	internal void setupMovingTowards (Vector3 dir)
	{
		//and finally, convert to yaw(angle to rotate around y-axis), and setup sidemove/forwardmove
		float angle = Mathf.Atan2(dir.x, dir.z ) * Mathf.Rad2Deg;
        float relAngle = angle - yaw;
		// Both values are negated, so a direction equal to yaw gives forwardMove -1 and sideMove
		// 0.
		forwardMove = -Mathf.Cos((relAngle) * Mathf.Deg2Rad);
		sideMove = -Mathf.Sin((relAngle) * Mathf.Deg2Rad); 
	}
}
