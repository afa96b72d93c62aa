/*
 * Parents the character to a "Platform"-tagged object it hits so it rides along; any other hit
 * unparents it.
 */
using UnityEngine;

//=====
public class CharacterPlatformsSupport : MonoBehaviour
{
	//======
	void OnControllerColliderHit(ControllerColliderHit hit) 
	{
		if(hit.gameObject.CompareTag("Platform"))
		{
			transform.parent = hit.transform;
		}
		else
		{
			transform.parent = null;
		}
		
	}
}
