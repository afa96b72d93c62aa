using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A box in the sky (the object's unit cube, scaled and placed by its transform) where
/// parachuting characters start.
/// </summary>
public class ParachutingSpawnZone : MonoBehaviour
{
	public static List<ParachutingSpawnZone> zones = new List<ParachutingSpawnZone>();

	void Awake()
	{
		zones.Add(this);
	}

	void OnDestroy()
	{
		zones.Remove(this);
	}

	public static bool hasParaZones()
	{
		return zones.Count > 0;
	}

	/// <summary>
	/// A random point inside a random zone, or zero when the map has none.
	/// </summary>
	public static Vector3 getRandomSpawnInAnyZone()
	{
		if (zones.Count == 0)
		{
			return Vector3.zero;
		}
		Transform t = zones[Random.Range(0, zones.Count)].transform;
		return t.TransformPoint(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)));
	}
}
