using UnityEngine;

/// <summary>
/// Added by Core.Start to the scene's host object; drives the systems each frame.
/// </summary>
public class CoreHost : MonoBehaviour
{
	void Update()
	{
		Core.Update(this);
	}
}
