/*
 * Component that registers itself as Singleton in Start; Update does nothing.
 */
using UnityEngine;

public class MultiplayerMenuCamera : MonoBehaviour
{
	public static MultiplayerMenuCamera Singleton;

	private void Start()
	{
		Singleton = this;
	}

	private void Update()
	{
	}
}
