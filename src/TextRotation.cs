using UnityEngine;

public class TextRotation : MonoBehaviour
{
	private Vector3 eu;

	private void Start()
	{
	}

	/// <summary>
	/// Copies only the camera's yaw; pitch and roll stay zero, so text turns to face the camera but
	/// stays upright.
	/// </summary>
	private void Update()
	{
		this.eu.y = Camera.main.transform.eulerAngles.y;
		base.transform.eulerAngles = this.eu;
	}
}
