/*
 * Removes the global game zone object on Start and checks again one second later, so a zone
 * registered in between is also removed.
 */
using UnityEngine;

public class DeleteGameZone : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Invoke ("deleteGameZone", 1.0f);
		deleteGameZone ();
	}
	
	public void deleteGameZone()
	{
		if (System_GameZone.gameZone != null)
		{
			Destroy(System_GameZone.gameZone.gameObject);
			System_GameZone.gameZone=null;
		}
	}

}
