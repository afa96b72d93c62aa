using UnityEngine;

/// <summary>
/// The box (the object's unit cube, scaled and placed by its transform) that the round's random
/// items are spread in, where a map has one.
/// </summary>
public class ItemsSpawnBox : MonoBehaviour
{
	public static ItemsSpawnBox Singleton;

	void Awake()
	{
		Singleton = this;
	}

	void OnDestroy()
	{
		if (Singleton == this)
		{
			Singleton = null;
		}
	}

	public static Vector3 getRandomPos()
	{
		return Singleton.transform.TransformPoint(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)));
	}
}
