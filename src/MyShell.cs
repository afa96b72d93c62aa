/*
 * Pooled shell that deactivates itself once timeout drops below zero.
 */
using UnityEngine;

public class MyShell : MonoBehaviour
{
	public Rigidbody rb;
	public float timeout;

	void Update () 
	{
		timeout -= Time.deltaTime;

		if (timeout < 0f)
		{
			gameObject.active = false;
		}
	}
}
