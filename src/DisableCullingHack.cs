/*
 * Replaces the camera's culling matrix before each cull with a very large box, so frustum culling
 * keeps objects it would otherwise drop; disabling the component restores the default matrix.
 */
using UnityEngine;

public class DisableCullingHack : MonoBehaviour
{
	Camera  cam;






	void Awake() {
		cam = GetComponent<Camera>();
	}
	
	void OnPreCull() {
		// Rebuilt every cull because it includes the current worldToCameraMatrix; the shift along
		// z centres the box on the camera, so objects in front and behind fall inside.
		cam.cullingMatrix = Matrix4x4.Ortho(-99999, 99999, -99999, 99999, 0.001f, 99999)*
			Matrix4x4.TRS(Vector3.forward * -99999 / 2f, Quaternion.identity, Vector3.one)*
				cam.worldToCameraMatrix;
	}
	void OnDisable() {cam.ResetCullingMatrix();}
}
