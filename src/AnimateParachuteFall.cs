/*
 * Sinks its object at 5 units per second and destroys it once it falls below y = -100.
 */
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

	private void Update()
	{
		Vector3 pos = base.transform.position;
		pos.y = pos.y - (Time.deltaTime * 5f);
		base.transform.position = pos;
		if (pos.y < -100f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
