using System;
using UnityEngine;

public class AnimateParachuteFall : MonoBehaviour
{
	public AnimateParachuteFall()
	{
	}

	private void Start()
	{
	}

	/// <summary>
	/// Sinks at 5 units per second and removes itself once below -100.
	/// </summary>
	private void Update()
	{
		Vector3 vector3 = base.transform.position;
		vector3.y = vector3.y - (Time.deltaTime * 5f);
		base.transform.position = vector3;
		if (vector3.y < -100f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
