/*
 * Deletes its own game object at start when the network game is offline.
 */
using UnityEngine;

public class RemoveInSinglePlayer : MonoBehaviour
{
	void Start()
	{
		if(NetGame.state==NetGameState.Offline)
			Destroy(gameObject);
	}
}
