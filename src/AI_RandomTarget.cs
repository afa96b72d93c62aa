using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place on the map that wandering AIs walk to.
/// </summary>
public class AI_RandomTarget : MonoBehaviour
{
	public static List<AI_RandomTarget> all = new List<AI_RandomTarget>();

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	/// <summary>
	/// Returns null when the map has no random targets.
	/// </summary>
	public static AI_RandomTarget getRandomRandomTarget()
	{
		if (all.Count == 0)
		{
			return null;
		}
		return all[Random.Range(0, all.Count)];
	}
}
