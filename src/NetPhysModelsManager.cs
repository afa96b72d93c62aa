using UnityEngine;

/// <summary>
/// The models of the physics objects that the game server spawns, by model id.
/// </summary>
public class NetPhysModelsManager : MonoBehaviour
{
	public static NetPhysModelsManager singleton;

	public GameObject[] models;

	void Awake()
	{
		singleton = this;
	}

	void OnDestroy()
	{
		if (singleton == this)
		{
			singleton = null;
		}
	}

	/// <summary>
	/// Null for an unknown id or when no manager is loaded.
	/// </summary>
	public static GameObject getPrefabSave(int modelID)
	{
		if (singleton == null || modelID < 0 || modelID >= singleton.models.Length)
		{
			return null;
		}
		return singleton.models[modelID];
	}
}
