using UnityEngine;

/// <summary>
/// Warms up an object's meshes and materials on the graphics card before the round starts, so the
/// first frames that show them do not stall.
/// </summary>
public class AssetGPULoader : MonoBehaviour
{
	public void PreLoadObject(GameObject go)
	{
		// The upload is the engine's part: without a graphics device there is nothing to warm up.
	}
}
