using UnityEngine;

public class CharacterPushing : MonoBehaviour
{
	public float pushPower = 20.0f;
	
	
	/// <summary>
	/// Tanks get a flat horizontal velocity set straight from the move direction, scaled by
	/// pushPower; hits coming from above are ignored.
	/// </summary>
	private void newPush (ControllerColliderHit hit)
	{
		Rigidbody body = hit.collider.attachedRigidbody;
		// no rigidbody
		if (body == null || body.isKinematic)
			return;

		// We dont want to push objects below us
		if (hit.moveDirection.y < -0.3f)
			return;
	
		// Calculate push direction from move direction,
		// we only push objects to the sides never up and down
		Vector3 pushDir = new Vector3 (hit.moveDirection.x, 0, hit.moveDirection.z);
		
		// Apply the push
		body.velocity = pushDir * pushPower;
	}
	private void OnControllerColliderHit(ControllerColliderHit hit ) {
		Rigidbody body=hit.collider.attachedRigidbody;
		if ((body!=null)&&(!body.isKinematic))
		{
		
		
		// Only hinged bodies take the controller's velocity; other non-tank rigidbodies are not
		// pushed here.
		if (body.gameObject.layer == 24) {//layer24 = tanks
			newPush(hit);
		}else{
			
			HingeJoint j=body.GetComponent<HingeJoint>();
			if (j!=null)
			{
				body.velocity+=hit.controller.velocity;
			}
		}
	}
		
	}
}
