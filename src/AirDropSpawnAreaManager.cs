using UnityEngine;

/// <summary>
/// The areas that TankAttack's air drops fall into, one per captured flag.
/// </summary>
public class AirDropSpawnAreaManager : MonoBehaviour
{
	public static AirDropSpawnAreaManager singleton;

	public BoxCollider[] spawnAreas;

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
}
