/*
 * Each frame, turns the object to the main camera's yaw while keeping pitch and roll at zero.
 */
using UnityEngine;

public class TextRotation : MonoBehaviour
{
	private Vector3 eulerAngles;

	private void Start()
	{
	}

	private void Update()
	{
		this.eulerAngles.y = Camera.main.transform.eulerAngles.y;
		base.transform.eulerAngles = this.eulerAngles;
	}
}
